using System.IO;
using UnityEngine;

/// <summary>
/// The game's config file, game.cfg in Application.dataPath; without that file, an empty config.
/// </summary>
public static class GameCfgFile {
    private const string _fileName = "game.cfg";

    public static CfgParser Cfg {
        get {
            string path = Path.Combine(Application.dataPath, _fileName);
            return new CfgParser(File.Exists(path) ? File.ReadAllText(path) : string.Empty);
        }
    }
}
