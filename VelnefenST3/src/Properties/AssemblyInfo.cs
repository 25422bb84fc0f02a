// The host lists this plug-in for the Velnefen ST III (maker AMT, the version bytes of 013's VelnefenST3.VERSION_BYTES).
[assembly: PluginInterface.Meter("VelnefenST III", "Velnefen ST III calculator (page matrix over M-Bus)", "AMT", "C0;C1;C2;C4;C5;C6;C7;C8;C9;CA;CB;CC")]
