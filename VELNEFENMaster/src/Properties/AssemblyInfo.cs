// The host lists this plug-in for the meters of the VELNEFEN master family (maker AMT, version bytes D0 to DB).
[assembly: PluginInterface.Meter("VELNEFEN master", "VELNEFEN master (matrix pages over M-Bus)", "AMT", "D0;D1;D2;D3;D4;D5;D6;D7;D8;D9;DA;DB")]
