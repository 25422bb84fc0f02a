// The generic driver: DeviceDriverManager falls back to maker "AMT" with version "XX" when no
// other plug-in claims a meter.
[assembly: PluginInterface.Meter("Default", "Standard telegram of any M-Bus meter", "AMT", "XX")]
