/*
 * Holds the ground prefab name lists for one star ID, level and mode, read from a table row, along
 * with a combined lookup key.
 */
using UnityEngine;
using Incoming.UIExtension;
using Incoming.Tools;

namespace PelreVio
{
    public class PELVITIXNode_Ground : Incoming.Script.PELVITIXNode //地面数据
    {
        public string key;
        public int starID;
        public int levelID;
        public GameMode mode;

        public string[] groundSaftyPrefabs;
        public string[] groundPrefabs;
        public string[] groundBossPrefabs;
        public string[] groundSpecialPrefabs;
        
        public PELVITIXNode_Ground(string[] _params)
        {
            this.starID = int.Parse(_params[0]);
            this.levelID = int.Parse(_params[1]);
            // Only "Normal" maps to Story, and every other value becomes Epic.
            this.mode = _params[2] == "Normal" ? GameMode.Story : GameMode.Epic;
            // The key joins the raw first three columns, for example "2_5_Normal". The id is not
            // set here.
            this.key = _params[0] + '_' + _params[1] + '_' + _params[2];
            // Each column is split on ';'. An empty column gives one empty string, not an empty
            // array.
            this.groundSaftyPrefabs = _params[3].Split(';');
            this.groundPrefabs = _params[4].Split(';');
            this.groundBossPrefabs = _params[5].Split(';');
            this.groundSpecialPrefabs = _params[6].Split(';');
        }
    }
}
