/*
 * Holds, under an id, eight path strings for movement events: run, run left, run right, jump,
 * land, left, right and fast fall. They are read in that fixed column order from a table row.
 */
using UnityEngine;

namespace PelreVio
{
    public class PELVITIXNode_FootSteps : Incoming.Script.PELVITIXNode
    {
        public string runPath;
        public string runLeftPath;
        public string runRightPath;
        public string jumpPath;
        public string landPath;
        public string leftPath;
        public string rightPath;
        public string fastFall;

        /// <summary>
        /// The row needs at least nine columns, with the id in column 0.
        /// </summary>
        public PELVITIXNode_FootSteps(string[] _params)
        {
            this.id = int.Parse(_params[0]);
            this.runPath = _params[1];
            this.runLeftPath = _params[2];
            this.runRightPath = _params[3];
            this.jumpPath = _params[4];
            this.landPath = _params[5];
            this.leftPath = _params[6];
            this.rightPath = _params[7];
            this.fastFall = _params[8];
        }
    }
}
