// The host lists this plug-in for the meters of maker AMT with version byte E0.
[assembly: PluginInterface.Meter("Valritix MAG Smart", "Valritix MAG Smart flow meter (M-Bus)", "AMT", "E0")]
