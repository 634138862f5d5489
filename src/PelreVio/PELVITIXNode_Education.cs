/*
 * EducationData holds one step: a delay, a touch input option, text, a UI part name and an event
 * name. PELVITIXNode_Education groups such steps under a name, together with a required scene and
 * an optional sub education.
 */
using Incoming.Script;
using System.Collections.Generic;
using UnityEngine;

namespace PelreVio
{
    public struct EducationData
    {
        public float delay;
        public TouchInputType option;
        public string text;
        public string uiPart;
        public string triggerEvent;

        public EducationData(float _delay, TouchInputType _option, string _text, string _ui, string _event)
        {
            this.delay = _delay;
            this.option = _option;
            this.text = _text;
            this.uiPart = _ui;
            this.triggerEvent = _event;
        }
    }
    public class PELVITIXNode_Education : Incoming.Script.PELVITIXNode
    {
        //DATA
        public string name;
        public List<EducationData> datas;
        public string requiredScene;
        public string subEducation;

        /// <summary>
        /// Steps start empty and are added by the caller. requiredScene defaults to "1" and
        /// subEducation to null.
        /// </summary>
        public PELVITIXNode_Education(string _name)
        {
            this.name = _name;
            datas = new List<EducationData>();
            requiredScene = "1";
            subEducation = null;
        }
    }
}
