#define PLATFORM_PC 
using System.Collections.Generic;
using UnityEngine;
using Incoming.Script;
using Incoming.UIExtension;
using System.Collections;
using BelteRia;
using Incoming.SDK;
using Vectrosity;

namespace PelreVio
{
    public sealed class EducationInfo : MonoBehaviour
    {
        private static string crossLevelEducation;
        private static string continueSubEducation;

        private Coroutine curEducationProcess;
        private VectorLine highLightLine;

        [SerializeField]
        private UnityEngine.EventSystems.BaseRaycaster rayCaster;

        public static EducationInfo instance = null;
		public bool isEducating { get; private set; }

        private int toListenSpellID = -1, toListenEnemyID = -1;

        void Awake()
        {
            instance = this;
        }

        IEnumerator Start()
        {
            yield return 1;
            if (PELVITIXContainer.isFirstTimeInitGame)
            {
                if (Native.instance != null) Native.instance.AskForPermision();
                yield return 1;
                BeginEducation("PlayGame");
                yield break;
            }

            if (!string.IsNullOrEmpty(crossLevelEducation))
            {
                BeginEducation(crossLevelEducation);
                crossLevelEducation = null;
            }

        }

        void OnDisable()
        {
            EndEducation();
            instance = null;
        }

        public void BeginEducation(string _educationName)
        {
            continueSubEducation = null;
            crossLevelEducation = null;
            if(_educationName[0] =='@')
            {
                EndEducation();
                SpeacialEducation.instance.BeginSpecialEducation(_educationName);
            }
            else
            {
                EndEducation();
                if (PELVITIXContainer.instance.educationList.ContainsKey(_educationName))
                {
                    PELVITIXNode_Education edu = PELVITIXContainer.instance.educationList[_educationName];

                    if(edu.requiredScene == Application.loadedLevelName)
                    {
                        if(!string.IsNullOrEmpty(edu.subEducation))
                        {
                            string nextEdu = edu.subEducation;
                            if(nextEdu[0] == '@')
                            {
                                continueSubEducation = nextEdu;
                            }
                            else
                            {
                                if(PELVITIXContainer.instance.educationList.ContainsKey(nextEdu))
                                {
                                    PELVITIXNode_Education subEdu = PELVITIXContainer.instance.educationList[nextEdu];
                                    if(subEdu.requiredScene == Application.loadedLevelName)
                                    {
                                        continueSubEducation = nextEdu;
                                    }
                                    else
                                    {
                                        crossLevelEducation = edu.subEducation;
                                    }
                                }
                            }
                        }
                        curEducationProcess = StartCoroutine(TriggerEducation(edu.datas));
                    }
                    else
                    {
                        crossLevelEducation = _educationName;
                        return;
                    }

                }
            }
        }

        public void EndEducation()
        {
            if(curEducationProcess != null)
            {
                StopCoroutine(curEducationProcess);
                curEducationProcess = null;
                Enemy.onCastSpell -= EventLisenter_OnCastSpell;
                InputController.OnPlayerTryingInput -= OnPlayerTryingInput;
                InputController.OnPlayerClickedFocusArea -= EventLisenter_OnClickedFocusArea;

                if (isEducating)
                {
                    if (InputController.instance != null)
                    {
                        InputController.instance.clickMustPassFocusArea = false;
                        InputController.instance.UnLockAll();
                    }
                    if (Application.loadedLevelName == "1" && TimeController.instance != null)
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(1, 0.5f);
                    }
                    isEducating = false;
                }

                if (rayCaster != null && !rayCaster.enabled)
				{
					rayCaster.enabled = true;
				}
            }
        }

        static Dictionary<string, int> eduAreaList;
        static Dictionary<string, int> eduAreaList2;


        private bool dirtyWindow,dirtyTrigger;
        private TouchInputType dirtyType;
        IEnumerator TriggerEducation(List<EducationData> _dataList)
        {
            isEducating = true;
			bool isAtMainGame = Application.loadedLevelName == "1" ? true : false;
            #region 检查条件部分
            if(!string.IsNullOrEmpty(_dataList[0].triggerEvent))
            {
                dirtyTrigger = false;
                string[] eventParams = _dataList[0].triggerEvent.Split("_".ToCharArray());

                switch(eventParams[0])
                {
                    case "enemyspell":
                        int id = int.Parse(eventParams[1]);
                        int spellId = int.Parse(eventParams[2]);
                        Enemy.onCastSpell += EventLisenter_OnCastSpell;
                        toListenEnemyID = id;
                        toListenSpellID = spellId;
                        break;
                }

                while(!dirtyTrigger)
                {
                    yield return 1;
                }
            }
            #endregion

            if (InputController.instance != null) InputController.instance.LockAll();
            rayCaster.enabled = false;


            for (int i = 0; i < _dataList.Count;i++)
            {
                #region 等待
                EducationData data = _dataList[i];
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(data.delay));
                #endregion
                #region 制作高亮边框
                RectTransform hilightRectTransform = null;
				if (isAtMainGame)
				{
					TimeController.instance.ChangeTimeScaleSmoothly(0, 0.3f);
				}

				string pos = null;
				bool showBigWindow = false;
				string bigWindowMessage = null;

                if(!string.IsNullOrEmpty(data.uiPart))
                {
                    string[] param = data.uiPart.Split("_".ToCharArray());

                    switch(param[0])
                    {
                        case "HILIGHT":
                        case "HILIGHTUP":
                        case "HILIGHTMIDDLE":
							if (param[0] == "HILIGHTUP")
							{
								pos = @";upside";
							}
							else if (param[0] == "HILIGHTMIDDLE")
							{
								pos = @";middle";
							}
							else
							{
								pos = "auto";
							}
                            if(param[1][0] == 'U')
                            {
                                if(param[1] == "UI")
                                {
                                    UIComponent component = UIComponentSearcher.instance.Get(param[2]);
                                    hilightRectTransform = component.GetComponent<RectTransform>();
                                }
                                else if(param[1] == "UILIST")
                                {
                                    UIComponent list = UIComponentSearcher.instance.Get(param[2]);
                                    RectTransform theChild = list.transform.FindChild(param[3]) as RectTransform;
                                    if(theChild != null)
                                    {
                                        AdvancedScrollLayout scroll = list.GetComponent<AdvancedScrollLayout>();
                                        if (scroll != null)
                                        {
                                            scroll.CenterOnChild(theChild.GetComponent<UIComponent>().indexInAdvancedScrollLayout);
                                            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
                                        }
                                    }
                                    if(param.Length > 4)
                                    {
                                        hilightRectTransform = theChild.transform.FindChild(param[4]) as RectTransform;
                                    }
                                    else
                                    {
                                        hilightRectTransform = theChild;
                                    }
                                }
                                if(hilightRectTransform == null)
                                {
                                    Debug.Log("找不到名为" + param[2] + "的UI组件");
                                    MessageExchanger.SendToUI("redraw_focus=active", null);
                                    break;
                                }
                                Rect screenRect;
								UIController.instance.GetUIObjectPos(hilightRectTransform, out screenRect);
                                Vector2 center = screenRect.center;
                                
                                MessageExchanger.SendToUI("redraw_focus=active", new Vector4(center.x, center.y, screenRect.width, screenRect.height));
								if (pos == "auto")
								{
									pos = @";auto," + center.x + ',' + center.y
											+ ',' + screenRect.width
											+ ',' + screenRect.height;
								}
                            }
                            else
                            {
                                int layerMask = 1 << LayerMask.NameToLayer(param[2]);
                                Vector3 posOfPlayer = Player.instance.cachedTransform.position;
                                Collider[] colliders = Physics.OverlapSphere(posOfPlayer, 50, layerMask);
                                int nearestCollider = -1;
                                float sqrMag = float.PositiveInfinity;
                                for(int k = 0; k < colliders.Length;k++)
                                {
                                    if(colliders[k].name.Equals(param[3]))
                                    {
                                        float mag = Vector3.SqrMagnitude(colliders[k].transform.position - posOfPlayer);
                                        if(mag < sqrMag)
                                        {
                                            sqrMag = mag;
                                            nearestCollider = k;
                                        }
                                    }

                                }
                                if(nearestCollider != -1)
                                {
									float waitForCompeletyStady = 0.3f;
									while (waitForCompeletyStady > 0)
									{
										waitForCompeletyStady -= Time.unscaledDeltaTime;
										yield return 0;
									}
                                    Bounds bounds = colliders[nearestCollider].bounds;
                                    Vector2 posInScreen = CameraController.instance.mainCamera.WorldToScreenPoint(bounds.center);
									Vector2 maxPosInScreen = CameraController.instance.mainCamera.WorldToScreenPoint(bounds.max);
									float radium = Vector2.Distance(maxPosInScreen, posInScreen) * 1.3f;
                                    MessageExchanger.SendToUI("redraw_focus=active", new Vector4(posInScreen.x, posInScreen.y, radium, radium));
										
									if (pos == "auto")
									{
										pos = @";auto," + posInScreen.x + ',' + posInScreen.y + ',' + radium + ',' + radium;
									}
                                }
                                else
                                {
                                    Debug.Log("找不到物体，尝试扩大范围或者检查是否填写错误");
                                }
                            }
                            break;
						case "ICONWINDOW":
							showBigWindow = true;
							bigWindowMessage = "show_window=title:" + param[1]
												+ ";icon:" + param[2]
												+ ";yes:" + param[3];
							MessageExchanger.SendToUI("redraw_focus=active", null);
							break;
                    }
                }
				else
				{
					MessageExchanger.SendToUI("redraw_focus=active", null);
				}
                #endregion
                #region 判断交互部分
                if (data.text[0] == '~')
                {
                    int stringsIndex = 0;
                    if(data.option == TouchInputType.Dialogue)
                    {
                        int index = data.text.IndexOf(';');
                        stringsIndex = int.Parse(data.text.Substring(1, index - 1));
                        MessageExchanger.SendToUI("show_education=" + data.option.ToString("g").ToLower() + ";" + PELVITIXContainer.instance.strings[stringsIndex]
														+ data.text.Remove(0, index)
														+ pos);
                    }
                    else
                    {
                        stringsIndex = int.Parse(data.text.Remove(0, 1));
						if (showBigWindow)
						{
							MessageExchanger.SendToUI(bigWindowMessage
								+ ";message:" + PELVITIXContainer.instance.strings[stringsIndex]);
						}
						else
						{
							MessageExchanger.SendToUI("show_education=" + data.option.ToString("g").ToLower()
														+ ";" + PELVITIXContainer.instance.strings[stringsIndex]
														+ pos);
						}
                    }
                }
                else
                {
                    MessageExchanger.SendToUI("show_education=" + data.option.ToString("g").ToLower()
													+ ";" + data.text
													+ pos);
                }


                switch (data.option)
                {
                    case TouchInputType.Escape:
                    case TouchInputType.Left:
                    case TouchInputType.Up:
                    case TouchInputType.Down:
                    case TouchInputType.Right:
                    case TouchInputType.Touch:
                        #region if PC
                        #if (PLATFORM_PC)
                        if (InputController.instance == null)
                        {
                            Debug.Log("这个场景没有操作控制器，不允许触发此类教程！");
                        }
                        else
                        {
							MessageExchanger.SendToUI("redraw_focus=block", false);
							yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
                            InputController.instance.UnLockInput(data.option);
                            InputController.OnPlayerTryingInput += OnPlayerTryingInput;
                            dirtyType = TouchInputType.None;
                            while (dirtyType != data.option)
                            {
                                yield return 1;
                            }
                            InputController.OnPlayerTryingInput -= OnPlayerTryingInput;
                            InputController.instance.LockInput(data.option);
                        }
                        #endif
                        #endregion
                        break;
                    case TouchInputType.None:
                    case TouchInputType.Dialogue:
                        rayCaster.enabled = true;
						MessageExchanger.SendToUI("redraw_focus=block", true);
                        PELVITIXContainer.instance.ClearWindowDelegates();
                        PELVITIXContainer.instance.WindowClickedYesHandler = OnWindowClicked;
                        dirtyWindow = false;
                        while(!dirtyWindow)yield return 1;
                        PELVITIXContainer.instance.ClearWindowDelegates();
						
                        rayCaster.enabled = false;
                        break;
                    case TouchInputType.Button:
                    case TouchInputType.Toggle:
                        rayCaster.enabled = true;
						MessageExchanger.SendToUI("redraw_focus=block", true);
                        if(hilightRectTransform == null)
                        {
                            Debug.LogError("按键类型教程，必须在高光处描写清楚让哪个按钮高亮");
                        }
                        else
                        {
							dirtyTrigger = false;
							InputController.OnPlayerClickedFocusArea += EventLisenter_OnClickedFocusArea;
							InputController.instance.clickMustPassFocusArea = true;
							while(!dirtyTrigger) yield return 1;
							InputController.instance.clickMustPassFocusArea = false;
							rayCaster.enabled = false;
                        }
                        break;
                }
				if (isAtMainGame) TimeController.instance.ChangeTimeScaleSmoothly(1, 0.5f);
				if (data.option == TouchInputType.Button)
				{
					UnityEngine.UI.Button button = hilightRectTransform.GetComponent<UnityEngine.UI.Button>();
					if (button != null)
					{
						button.onClick.Invoke();
					}
					else
					{
						UIComponent trans = hilightRectTransform.GetComponent<UIComponent>();
						if (trans != null)
						{
							trans.ReceiveThisCommand("OnClick");
						}
					}
				}
                else if(data.option == TouchInputType.Toggle)
                {
                    UnityEngine.UI.Toggle toggle = hilightRectTransform.GetComponent<UnityEngine.UI.Toggle>();
                    toggle.isOn = !toggle.isOn;
                }
                MessageExchanger.SendToUI("show_education=end");
                #endregion
            }

            if(InputController.instance != null) InputController.instance.UnLockAll();
            if(rayCaster != null)rayCaster.enabled = true;
            isEducating = false;

            if(!string.IsNullOrEmpty(continueSubEducation))
            {
                BeginEducation(continueSubEducation);
            }
        }

        private void EventLisenter_OnClickedFocusArea()
        {
            InputController.OnPlayerClickedFocusArea -= EventLisenter_OnClickedFocusArea;
            dirtyTrigger = true;
        }
        private void EventLisenter_OnCastSpell(Enemy _caster, int _spellID)
        {
            if(_caster.id == toListenEnemyID && _spellID == toListenSpellID)
            {
                Enemy.onCastSpell -= EventLisenter_OnCastSpell;
                dirtyTrigger = true;
            }
        }

        private void OnPlayerTryingInput(TouchInputType _type)
        {
            dirtyType = _type;
        }

        private void OnWindowClicked()
        {
            dirtyWindow = true;
        }


    }



}
