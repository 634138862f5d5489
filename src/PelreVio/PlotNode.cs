/*
 * Builds and runs a script of story steps: InitFromFile turns one colon-separated text line into a
 * node of the matching subclass, or null for an unknown tag, and the CreateNode overloads build
 * three of the kinds directly. Each node keeps the delay it was built with and does its work in
 * Do. Most kinds act at once and then call TriggerEndEvent. The trigger and distance kinds
 * subscribe to a game event in Do, unsubscribe through Clear, and fire the shared completion event
 * only once their condition is met. A listener on the static OnPlotNodeCompleted event learns of
 * every node's completion, whichever node raised it.
 */
using UnityEngine;
using System.Text;
using System;

using Incoming.Script;

using CamStateIndex = PelreVio.CameraController.CameraStatesIndex;

namespace PelreVio
{
    public class PlotNode
    {
        /// <summary>
        /// Each subclass constructor stores its delay argument here; the nodes in this file only
        /// store it and never act on it themselves.
        /// </summary>
        public float delay;

        /// <summary>
        /// Static, so one subscriber list is shared by every node; it carries no argument
        /// identifying which node finished.
        /// </summary>
        public static event System.Action OnPlotNodeCompleted;

        /// <summary>
        /// Factory overloads, chosen by argument list, for dialogue, resource configuration and
        /// ground placement nodes.
        /// </summary>
        public static PlotNode CreateNode(float _delay, bool _isRightHead, float _duration, string _expressIcon, string _text)
        {
            PlotNode_Dialogue pd = new PlotNode_Dialogue(_delay, _isRightHead, _duration, _expressIcon, _text);
            return pd;
        }

        public static PlotNode CreateNode(float _delay, string[] _keyForResources, PlotNode_Config.RegistType[] _typesForResource, string[] _pathsForResources, bool _shouldAsnyc)
        {
            PlotNode_Config pc = new PlotNode_Config(_delay, _keyForResources, _typesForResource, _pathsForResources, _shouldAsnyc);
            return pc;
        }

        public static PlotNode CreateNode(float _delay, string[] _keys, GroundController.GroundType _typeAfter)
        {
            var pg = new PlotNode_PlaceGround(_delay, _keys, _typeAfter);
            return pg;
        }


        /// <summary>
        /// _line is the inpput line.
        /// _spliiton is the split.
        /// node the format of a node is like NODE_NAME + : + VALUES + : + VALUES + : + VALUES;NODE_NAME: + VALUES...
        /// </summary>
        public static PlotNode InitFromFile(string _line, char _splition = ':')
        {
            // Fields are located by position only, so a line with too few fields throws
            // IndexOutOfRangeException, and a non-numeric field throws FormatException from Parse.
            string[] elements = _line.Split(_splition);
            // The tag match is exact and case-sensitive; the default branch returns null for any
            // other tag.
            switch (elements[0])
            {
                default:
                    return null;
                case "CONFIG":
                    {
                        
                        float d = float.Parse(elements[1]);
                        // Entries follow as triples of key, path and type number, in that order,
                        // although the constructor takes keys, types and paths; for example, with
                        // l = 2 the triples fill elements[3..8] and the flag sits at elements[9].
                        int l = int.Parse(elements[2]);
                        string[] k = new string[l];
                        string[] p = new string[l];
                        PlotNode_Config.RegistType[] type = new PlotNode_Config.RegistType[l];
                        for (int i = 0; i < l; i++)
                        {
                            k[i] = elements[3 + 3 * i];
                            p[i] = elements[4 + 3 * i];
                            type[i] = ((PlotNode_Config.RegistType)int.Parse(elements[5 + 3 * i]));

                        }
                        bool shouldAsnyc;
                        // Only the exact text "TRUE" sets the flag; any other text, including
                        // "true", gives false, which later selects the registering branch of Do.
                        if (elements[3 + l * 3] == "TRUE")
                        {
                            shouldAsnyc = true;
                        }
                        else
                        {
                            shouldAsnyc = false;
                        }

                        return new PlotNode_Config(d, k, type, p, shouldAsnyc);
                    }

                case "DIALOG":
                    {
                       
                        float delay = float.Parse(elements[1]);
                        bool r;
                        // Only the exact text "TRUE" picks the right head; anything else picks the
                        // left.
                        if (elements[2] == "TRUE")
                        {
                            r = true;
                        }
                        else
                        {
                            r = false;
                        }

                        float d2 = float.Parse(elements[3]);
                        string icon = elements[4];
                        string txt = elements[5];
                        return new PlotNode_Dialogue(delay, r, d2, icon, txt);
                    }
                case "GROUND":
                    {
                    
                        float d;
                        d = float.Parse(elements[1]);
                        // Format GROUND:delay:n:key1..keyn:type, so with n = 2 the keys are
                        // elements[3] and elements[4] and the ground type number is elements[5].
                        int kingth = int.Parse(elements[2]);
                        string[] keys = new string[kingth];
                        for (int i = 0; i < kingth; i++)
                        {
                            keys[i] = elements[3 + i];
                        }
                        // Casting an int to an enum does not check that the value is defined, so
                        // an unknown number passes through unchanged.
                        var type = ((GroundController.GroundType)int.Parse(elements[3 + kingth]));
                        return new PlotNode_PlaceGround(d, keys, type);
                    }

                case "TRIGGER":
                    {
                   
                        string lol = elements[1];
                        // Delay is fixed at zero; the only field read is the message text that the
                        // trigger must report.
                        var pw = new PlotNode_WaitForTrigger(0);
                        pw.messageMatch = lol;
                        return pw;
                    }
                case "COMMAND":
                    {
                    
                        // Delay is fixed at zero and nothing past the tag is read.
                        return new PlotNode_WaitForCommand(0);
                    }
                case "SYSTEM":
                    {
                    
                        float d;
                        d = float.Parse(elements[1]);
                        PlotNode_System.Command cmmd = (PlotNode_System.Command)int.Parse(elements[2]);
                        // The extra text is optional, and a missing one becomes empty, which the
                        // CutScene command treats as using the current ground cube.
                        string extra = (elements.Length > 3) ? elements[3] : string.Empty;
                        return new PlotNode_System(d, cmmd, extra);

                    }

                case "DISTANCE":
                    {
                  
                        float d = float.Parse(elements[1]);
                        float dis = float.Parse(elements[2]);
                        bool r;
                        // The relative flag is optional; bool.Parse ignores case, unlike the exact
                        // "TRUE" checks used by other tags, and throws on any other text.
                        if (elements.Length>3)
                        {
                            r = bool.Parse(elements[3]);
                        }
                        else
                        {
                            r = false;
                        }
                        return new PlotNode_Distance(d, dis, r); ;
                    }

                case "WAIT":
                    {
                     
                        float d;
                        d = float.Parse(elements[1]);
                        // Builds the same node type as COMMAND but keeps the parsed delay.
                        return new PlotNode_WaitForCommand(d);
                    }
                case "AI":
                    {
                      
                        float d;
                        d = float.Parse(elements[1]);
                        // The layout of the remaining fields depends on this command number; for
                        // None or an undefined number, values stays null.
                        PlotNode_AI.CommandType cm = (PlotNode_AI.CommandType)int.Parse(elements[2]);
                        PlotNode_AI plot = new PlotNode_AI(d);
                        plot.type = cm;
                        switch (cm)
                        {
                            case PlotNode_AI.CommandType.CreateAI:
                                {
                                
                                    //Here only one instance is created,not like spell.
                                    plot.values = new object[4];
                                    plot.values[0] = (elements[3]);// Key is used for finding resource first and create one,
                                    plot.values[1] = (elements[4]);//The name is used for intialize AI.
                                    // Parsed as x, y and z; Do later uses only y as a height
                                    // offset and z as a distance ahead of the player, so x has no
                                    // effect.
                                    plot.values[2] = (new Vector3(float.Parse(elements[5]), float.Parse(elements[6]), float.Parse(elements[7])));
                                    // Stored as the object's initial active state; false keeps it
                                    // hidden until a ReleaseAI node for the same name.
                                    plot.values[3] = (bool.Parse(elements[8]));
                                    //activity state

                                    break;
                                }
                            case PlotNode_AI.CommandType.ReleaseAI:
                                {
                               
                                    plot.values = new object[1];

                                    plot.values[0] = (elements[3]); // NAME.

                                    break;
                                }
                            case PlotNode_AI.CommandType.ChangeSpeed:
                                {
                               
                                    plot.values = new object[2];
                                    plot.values[0] = (elements[3]);// NAME.
                                    plot.values[1] = (float.Parse(elements[4]));// NEEDED SPEED.

                                    break;
                                }
                            case PlotNode_AI.CommandType.ClampRange:
                                {
                                
                                    plot.values = new object[3];
                                    plot.values[0] = (elements[3]);
                                    plot.values[1] = (float.Parse(elements[4]));
                                    // Stored as the low and high ends of the AI's safe range.
                                    plot.values[2] = (float.Parse(elements[5]));
                                    break;
                                }
                            case PlotNode_AI.CommandType.Delete:
                                {
                                
                                    plot.values = new object[1];
                                    plot.values[0] = (elements[3]);
                                    break;
                                }
                            case PlotNode_AI.CommandType.CanbeKilled:
                                {
                                    plot.values = new object[2];
                                    plot.values[0] = (elements[3]);  //NAME

                                    // True here means the AI can be killed; Do stores the opposite
                                    // into its invincibility flag.
                                    plot.values[1] = (bool.Parse(elements[4]));
                                    break;
                                }
                        }
                        return plot;
                    }
                case "CAMERA":
                    {
                    
                        float d;
                        d = float.Parse(elements[1]);
                        CamStateIndex state = (CamStateIndex)int.Parse(elements[2]);
                        return new PlotNode_Camera(d,state);
                    }
                case "STATE":
                    {
                    
                        float d;
                        d = float.Parse(elements[1]);
                        GameState state = (GameState)int.Parse(elements[2]);
                        return new PlotNode_GameState(d, state);
                    }
                case "BOSS":
                    {
                    
                        float d = float.Parse(elements[1]);
                        PlotNode_Boss.Type id = (PlotNode_Boss.Type)int.Parse(elements[2]);                       
                        return new PlotNode_Boss(d,id);
                    }
                case "JUMP":
                    {
                    
                        int t = int.Parse(elements[1]);
                        int g = int.Parse(elements[2]);
                        int t1 = int.Parse(elements[3]);
                        // The fourth field is optional and defaults to true when the line has only
                        // four elements.
                        bool g1 = elements.Length >= 5 ? bool.Parse(elements[4]) : true;
                        return new PlotNode_Jump(t,g,t1,g1);
                    }
                case "CJUMP":
                    {
                   
                        // All five fields after the tag are required integers.
                        int t = int.Parse(elements[1]);
                        int g = int.Parse(elements[2]);
                        int t1 = int.Parse(elements[3]);
                        int g1 = int.Parse(elements[4]);
                        int g2 = int.Parse(elements[5]);
                        return new PlotNode_ChapterJump(t, g, t1, g1,g2);
                    }
                    
                case "EMPTY":
                    {
                        float d = float.Parse(elements[1]);
                        return new PlotNode_Empty(d);
                    }

            }
        }


        /// <summary>
        /// The base version does nothing and raises no completion event, so kinds that do not
        /// override it never finish on their own.
        /// </summary>
        public virtual void Do()
        {
        }

        public virtual void Escape()
        {
        }

        public static void TriggerEndEvent()
        {
            // The null check avoids a NullReferenceException when no listener is attached.
            if (OnPlotNodeCompleted!=null)
            {
                OnPlotNodeCompleted();
            }
        }

        /// <summary>
        /// Subclasses that subscribe to game events undo that subscription here; the base has
        /// nothing to release.
        /// </summary>
        public virtual void Clear()
        {

        }
    }

    public class PlotNode_Empty:PlotNode
    {
        public PlotNode_Empty(float _delay)
        {
            delay = _delay;
        }

        /// <summary>
        /// Does no work and completes immediately.
        /// </summary>
        public override void Do()
        {
            TriggerEndEvent();
        }
    }

    public class PlotNode_Config:PlotNode
    {
        public enum RegistType
        {
            GameObject,
            Texture2D,
            AudioSource,
            PELVITIXFiles,
            Sprite,
            Spell
        }
        public string[] keysForResources;
        public RegistType[] typesForResources;
        public string[] pathsForResources;

        /// <summary>
        /// Set from the last constructor argument; true makes Do unregister the listed resources
        /// instead of registering them.
        /// </summary>
        public bool isRelase;

        public PlotNode_Config(float _delay, string[] _keyForResources,RegistType[] _typesForResource,string[] _pathsForResources,bool _shouldAsnyc)
        {
            delay = _delay;
            keysForResources = _keyForResources;
            typesForResources = _typesForResource;
            pathsForResources = _pathsForResources;
            isRelase = _shouldAsnyc;
        }

        /// <summary>
        /// The three arrays are read in parallel with the keys array's length as the count, so the
        /// types and paths arrays must be at least that long or indexing throws.
        /// </summary>
        public override void Do()
        {
            if (!isRelase)
            {
                for (int i = 0; i < keysForResources.Length; i++)
                {
                    switch (typesForResources[i])
                    {
                        case RegistType.GameObject:
                            {
                                ResourcesRegister.Regist<GameObject>(keysForResources[i], pathsForResources[i]);
                                // Marking happens after registration, so each loaded resource of
                                // these three kinds is flagged for automatic release under the
                                // same key.
                                ResourcesRegister.MarkAsAutoRelease(keysForResources[i]);
                                break;
                            }
                        case RegistType.Texture2D:
                            {
                                ResourcesRegister.Regist<Texture2D>(keysForResources[i], pathsForResources[i]);
                                ResourcesRegister.MarkAsAutoRelease(keysForResources[i]);
                                break;
                            }
                        // PELVITIXFiles entries are accepted but neither loaded nor freed.
                        case RegistType.PELVITIXFiles:
                            {
                                break;
                            }
                        case RegistType.AudioSource:
                            {
                                // The AudioSource entry registers the clip asset by its key and
                                // path, as an AudioClip.
                                ResourcesRegister.Regist<AudioClip>(keysForResources[i], pathsForResources[i]);
                                ResourcesRegister.MarkAsAutoRelease(keysForResources[i]);
                                break;
                            }
                            
                        case RegistType.Sprite:
                            {
                                // Sprites are handled by path only; their key is not used.
                                Incoming.UIExtension.AdvancedSpriteContainer.RegistSprite(pathsForResources[i]);
                                break;
                            }
                        case RegistType.Spell:
                            {
                                // For spells the key is parsed as an index into the spell list and
                                // the path as an integer argument, so both must be numeric.
                                PELVITIXContainer.instance.spellList[int.Parse(keysForResources[i])].Regist(int.Parse(pathsForResources[i]));
                                break;
                            }
                    }
                    
                } 
            }
            else
            {
                // Release mode undoes the registering branch for every kind except PELVITIXFiles,
                // which has no case here and is skipped.
                for (int i = 0; i < keysForResources.Length; i++)
                {
                    switch (typesForResources[i])
                    {
                        case RegistType.GameObject:
                        case RegistType.Texture2D:
                        case RegistType.AudioSource:
                            {
                                ResourcesRegister.UnRegist(keysForResources[i]);
                                break;
                            }
                        case RegistType.Sprite:
                            {
                                Incoming.UIExtension.AdvancedSpriteContainer.UnRegistSprite(pathsForResources[i]);
                                break;
                            }
                        case RegistType.Spell:
                            {
                                PELVITIXContainer.instance.spellList[int.Parse(keysForResources[i])].UnRegist(false);
                                break;
                            }
                    }      
                }
            }
            // Completion is raised after the whole loop, whichever branch ran.
            TriggerEndEvent();
        }

    }

    public class PlotNode_Dialogue : PlotNode
    {
        const float SingleCharDuration = 0.2f;
        const float AtLeastDuration = 1f;

        public bool isRightHead;
        public float duration;
        public string expressIcon;
        public string text;

        public PlotNode_Dialogue(float _delay, bool _isRightHead, float _duration, string _expressIcon, string _text)
        {
            this.delay = _delay;
            this.isRightHead = _isRightHead;
            this.duration = _duration;
            this.expressIcon = _expressIcon;
            this.text = _text;
        }

        private static Action iu;

        public override void Do()
        {
            // Head selection is encoded as the character '0' for the right head and '1' for the
            // left.
            char headc = isRightHead ? '0' : '1';
            float curduration = duration;
            // The capacity is only a starting size; the builder grows as text is appended.
            StringBuilder cmd = new StringBuilder(8);
            cmd.Append("redraw_head=");
            cmd.Append(headc);
            cmd.Append("_");
            // With no icon the command still ends in "_", so the dialog part follows directly
            // after it.
            if (!string.IsNullOrEmpty(expressIcon))
            {
                cmd.Append("face:");
                cmd.Append(expressIcon);

            }
            if (!string.IsNullOrEmpty(text))
            {
                cmd.Append(";dialog:");

                // A leading '~' marks a string-table reference: "~12" strips the tilde, parses 12
                // and appends PELVITIXContainer.instance.strings[12]; any non-numeric rest throws
                // FormatException.
                if (text[0] == '~')
                {
                    int strID = int.Parse(text.Remove(0, 1));
                    cmd.Append(PELVITIXContainer.instance.strings[strID]);
                }
                else
                {
                    cmd.Append(text);
                }

                cmd.Append(";duration:");
                // The UI is told half a second less than the node lasts; for duration 3, right
                // head, icon "smile" and text "Hi" the command is
                // "redraw_head=0_face:smile;dialog:Hi;duration:2.5", while completion waits the
                // full 3 seconds.
                cmd.Append((curduration-0.5f).ToString());
            }
            MessageExchanger.SendToUI(cmd.ToString());
            // The call key includes this node's hash code, so each dialogue node schedules its own
            // completion callback.
            InvokeController.Call("PlotDialog"+GetHashCode().ToString(), curduration, () => { TriggerEndEvent(); },true);
        }
    }

    public class PlotNode_PlaceGround : PlotNode
    {
        public string[] keys;
        public GroundController.GroundType typeAfter;

        public PlotNode_PlaceGround(float _delay,string[] _keys, GroundController.GroundType _typeAfter)
        {
            delay = _delay;
            keys = _keys;
            typeAfter = _typeAfter;
        }


        /// <summary>
        /// Optional keys are placed first, then the ground type is set, then filler ground is
        /// placed for every slot counted as lacking at the front.
        /// </summary>
        public override void Do()
        {
            if (keys != null)
            {
                GroundController.instance.PlaceGround(keys);
            }
            GroundController.instance.currentGroundType = typeAfter;
            // The count is read once, so placements made inside the loop do not change how many
            // filler pieces are added.
            var lacked = GroundController.instance.frontLackedCount;
            if (lacked != 0)
            {
                     for (int i = 0; i < lacked; i++)
                        {
                            GroundController.instance.PlaceGround(true);
                        }
            }
            TriggerEndEvent();
        }
    }

    public class PlotNode_WaitForTrigger : PlotNode
    {
        public string messageMatch;

        public PlotNode_WaitForTrigger(float _delay) 
        {
            delay = _delay;
        }

        /// <summary>
        /// Subscribes only; completion comes later from the handler, and each call to Do adds
        /// another subscription.
        /// </summary>
        public override void Do()
        {
            GroundCube.OnPlayerEnterTrigger += OnPlayerReachedTrigger;
        }

        private void OnPlayerReachedTrigger(string _message)
        {
            // The comparison is exact and case-sensitive; non-matching messages leave the node
            // waiting.
            if (_message == messageMatch)
            {
                // Unsubscribing before raising the event keeps a later matching trigger from
                // completing this node a second time.
                Clear();
                TriggerEndEvent();
            }
        }

        public override void Clear()
        {
            GroundCube.OnPlayerEnterTrigger -= OnPlayerReachedTrigger;
        }
    }

    public class PlotNode_WaitForCommand:PlotNode
    {
        public PlotNode_WaitForCommand(float _delay)
        {
            delay = _delay;
        }
    }

    public class PlotNode_System : PlotNode
    {
        /// <summary>
        /// None, LockInput and UnlockInput reach the default branch of Do, which does nothing
        /// before completing.
        /// </summary>
        public enum Command
        {
            None,
            GameEnd,
            Education,
            CutScene,
            SystemCastSpell,
            LockInput,
            UnlockInput
        }

        public Command command;
        public string extraInfo;

        public PlotNode_System(float _delay, Command _command, string _extra)
        {
            delay = _delay;
            command = _command;
            extraInfo = _extra;
        }

        /// <summary>
        /// Every command, including unknown values, finishes by raising the completion event.
        /// </summary>
        public override void Do()
        {
            switch (command)
            {
                default:
                    {
                     break;
                    }
                case Command.Education:
                    {
                        EducationInfo.instance.BeginEducation(extraInfo);
                        break;
                    }
                case Command.GameEnd:
                    {
                        PELVITIXContainer.TriggerEvent_OnGameEnd();
                        break;
                    }
                case Command.CutScene:
                    {
                        // Empty extra text plays the cutscene attached to the current ground cube,
                        // if it has a CutSceneInfo; otherwise nothing plays.
                        if (string.IsNullOrEmpty(extraInfo))
                        {
                            CutSceneInfo info = GroundController.instance.GetCurrentGroundCube().GetComponent<CutSceneInfo>();
                            if (info != null)
                            {
                                CutSceneController.instance.Play(info);
                            }
                        }
                        else
                        {
                            // "ResetCamera" is the only recognised text; any other non-empty value
                            // does nothing.
                            switch (extraInfo)
                            {
                                case "ResetCamera":
                                    {
                                        CameraController.instance.smoothFollowTarget = Player.instance.cachedTransform;
                                        CameraController.instance.ResetSmoothFollowParams();
                                        break;
                                    }
                            }
                        }
 
                        break;
                    }

                case Command.SystemCastSpell:
                    {
                        // The extra text must be a whole number naming the spell; the cast uses
                        // the player's current level.
                        int spellID = int.Parse(extraInfo);
                        PelreVio.Player.instance.CastSpell(spellID, Player.instance.Level, null);
                        break;
                    }
               
            }

            TriggerEndEvent();
        }
    }

    public class PlotNode_Distance : PlotNode
    {
        public float distance;
        public bool relative;

        public PlotNode_Distance(float _delay, float _distance, bool _relative)
        {
            delay = _delay;
            distance = _distance;
            relative = _relative;
        }

        /// <summary>
        /// Relative mode adds the current end distance to the stored field itself, so a second Do
        /// would add it again; for example 20 with an end distance of 100 becomes 120.
        /// </summary>
        public override void Do()
        {
            if (relative)
            {
                distance += GroundController.instance.curEndDistance;
            }
            GroundController.event_OnGroundPlaced += OnGroundPlaced;
        }

        public override void Clear()
        {
            GroundController.event_OnGroundPlaced -= OnGroundPlaced;
        }

        /// <summary>
        /// Finishes on the first placement whose reported rear distance reaches the target,
        /// inclusive; for the example target 120, a report of 120 completes the node.
        /// </summary>
        private void OnGroundPlaced(float _rearDistance)
        {
            if (_rearDistance >= distance)
            {
                Clear();
                TriggerEndEvent();
            }
        }
    }

    public class PlotNode_AI : PlotNode
    {
        public enum CommandType
        {
            None,
            CreateAI,
            ReleaseAI,
            ChangeSpeed,
            ClampRange,
            Delete,
            CanbeKilled
        }

        public CommandType type;
        /// <summary>
        /// Layout depends on type and is filled by InitFromFile; each command reads the AI name
        /// from values[0].
        /// </summary>
        public object[] values;

        public PlotNode_AI(float _delay)
        {
            this.delay = _delay;
        }

       
        public override void Do()
        {
            switch (type)
            {
                case CommandType.CreateAI:
                    {
                        // The copy is cast with as, so a resource that is not a GameObject gives
                        // null and the next line throws.
                        var o = ResourcesRegister.GetCopy((string)values[0]) as GameObject;//Must be a ai resource.
                        o.name = (string)values[1];
                        var luo = o.GetComponent<FriendlyAI>();
                        // The AI is added under its name, which the other commands later use to
                        // look it up.
                        FriendlyAI.curAIs.Add(o.name, luo);
                        Vector3 place = (Vector3) values[2];
                        float floatOffset = place.y;
                        // The z offset is measured from the player's current distance: at distance
                        // 50 with z = 10 the AI is placed at 60.
                        float distance = Player.instance.AtDistance + place.z;
                        GroundCube c = GroundController.instance.GetCurrentGroundCube(distance);
                        if (c != null)
                        {
                            // With a ground cube at that distance the position comes from the
                            // cube; without one it falls back to a point straight ahead of the
                            // player's transform.
                            c.GetPositionForNonePlayer(distance,out place);
                        }
                        else
                        {
                            place = Player.instance.cachedTransform.position + new Vector3(0,0,distance);
                        }
                        // The y value from the script is added last as a height offset on top of
                        // whichever position was chosen.
                        place.y += floatOffset;
                        luo.cachedTransform.position = place;
                        luo.cachedObject.SetActive((bool) values[3]);
                        break;
                    }
                case CommandType.ReleaseAI:
                    {
                        // Releasing only activates the object that CreateAI may have left
                        // inactive.
                        var o = FriendlyAI.curAIs[(string)values[0]];
                        o.cachedObject.SetActive(true);
                        break;
                    }
                case CommandType.ChangeSpeed:
                    {
                        var o = FriendlyAI.curAIs[(string) values[0]];
                        o.speed = (float) values[1];
                        break;
                    }
                case CommandType.ClampRange:
                     {
                         var o = FriendlyAI.curAIs[(string)values[0]];
                         o.safeRange.x = (float)values[1];
                         o.safeRange.y = (float)values[2];
                         break;
                     }
                case CommandType.Delete:
                     {
                         var o = FriendlyAI.curAIs[(string) values[0]];
                        o.DeleteThisAI();
                        break;
                     }
                case CommandType.CanbeKilled:
                    {
                        var o = FriendlyAI.curAIs[(string)values[0]];
                        // Inverted on purpose: a script value of true clears invincibility.
                        o.isInvincible = !((bool)values[1]);
                        break;
                    }




            }


            // Every command, including None, completes immediately after its change.
            TriggerEndEvent();
        }
    }
    public class PlotNode_Camera : PlotNode
    {
        public CamStateIndex state;

        public PlotNode_Camera(float _delay,CamStateIndex _state)
        {
            delay = _delay;
            state = _state;
        }


        public override void Do()
        {
            // The camera state is switched and the node completes at once, without waiting for the
            // camera.
            CameraController.instance.CurrentStatesIndex = state;
            TriggerEndEvent();

        }


    }
    /// <summary>
    /// Does not override Do, so running it only reaches the base no-op and raises no completion
    /// event.
    /// </summary>
    public class PlotNode_GameState : PlotNode
    {
        public GameState state;

        public PlotNode_GameState(float _delay, GameState _state)
        {
            state = _state;
            delay = _delay;
        }

      
    }



    

   
}
