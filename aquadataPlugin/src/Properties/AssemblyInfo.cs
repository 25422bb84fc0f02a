// aquadata water meter: the code names no maker or version; this plug-in claims maker "AQD", version "01".
[assembly: PluginInterface.Meter("aquadata", "aquadata water meter", "AQD", "01")]
