/*
 * Keeps a fixed pool of 20 six-point dotted Vectrosity lines that share one material registered as
 * line_dot, exposed through a static instance. GetLine hands them out round-robin; OnDisable
 * destroys the pool and unregisters the material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace PelreVio
{
    public sealed class LineController:MonoBehaviour
    {
        public static LineController instance;

        private Queue<VectorLine> vectorLines;
        private Material dotLineMaterial;

        private void Awake()
        {
            instance = this;
            Incoming.Script.ResourcesRegister.Regist<Material>("line_dot", "LineMaterials/DotLine");
            dotLineMaterial = Incoming.Script.ResourcesRegister.GetOrigin("line_dot") as Material;
            vectorLines = new Queue<VectorLine>(20);
            Vector3[] pos = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
            while (vectorLines.Count!=20)
            {
                vectorLines.Enqueue(new VectorLine("dotLine", pos, dotLineMaterial, 0f, LineType.Continuous));
            }
        }
        private void OnDisable()
        {
            instance = null;
            while (vectorLines.Count!=0)
            {
                VectorLine line = vectorLines.Dequeue();
                VectorLine.Destroy(ref line);
            }
            dotLineMaterial = null;
            Incoming.Script.ResourcesRegister.UnRegist("line_dot");
        }
        public VectorLine GetLine()
        {
            // Moving the line to the back means the same line is handed out again only 20 calls
            // later, e.g. the line from call 1 returns at call 21.
            VectorLine line = vectorLines.Dequeue();
            vectorLines.Enqueue(line);
            return line;
        }
    }
}
