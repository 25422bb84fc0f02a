// AquaReader camera reading head: the code names no maker or version; this plug-in claims maker "AQR", version "01".
[assembly: PluginInterface.Meter("AquaReader", "AquaReader camera reading head for water meters", "AQR", "01")]
