// The host's point-to-point ASCII search records the AmfloMAG as maker "AMT", version "X0".
[assembly: PluginInterface.Meter("AmfloMAG Basic/Smart", "AmfloMAG Basic/Smart flow meter (ASCII protocol)", "AMT", "X0")]
