// The host lists this plug-in for the ZALRERA meters: maker ZAL, version byte 40.
[assembly: PluginInterface.Meter("ZALRERA", "ZALRERA heat meter (matrix pages over M-Bus)", "ZAL", "40")]
