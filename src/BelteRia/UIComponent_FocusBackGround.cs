/*
 * Dims the screen while leaving a spotlight around a focus rectangle. "active" with a Vector4 of
 * screen-pixel centre x, centre y, width and height sets the input controller's focus area, draws
 * a dotted Vectrosity outline and passes the rectangle to the image material in canvas-centred
 * units. Update scrolls the outline texture. "block" toggles raycast blocking and "hide"
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

namespace BelteRia{
	public class UIComponent_FocusBackGround : Incoming.UIExtension.UIComponent{
		[SerializeField]private GameObject cachedObject;
		[SerializeField]private Image cachedImage;
		private Material cachedMaterial;
		private Material cachedLineMaterial;
		private VectorLine line;
		[SerializeField]private Canvas root;
		[SerializeField]private RectTransform rootTrans;
		[SerializeField]private CanvasGroup group;

		private void OnDisable(){
			//vectrosity line
			if(this.line != null){
				this.line.active = false;
				VectorLine.canvas.enabled = false;
			}
		}

		private void OnDestroy(){
			if(this.line != null){
				VectorLine.Destroy(ref this.line);
			}
			Resources.UnloadAsset(this.cachedLineMaterial);
			Resources.UnloadAsset(this.cachedMaterial);
		}

		private void Update(){
			//重复滑动
			if(this.line != null){
				this.cachedLineMaterial.mainTextureOffset += new Vector2(2f,0f) * Time.unscaledDeltaTime;
			}
		}

		public override void ReceiveSpecialCommand(string _command,object _obj){
			if(_command == "active"){
				this.cachedObject.SetActive(true);

				if(this.cachedMaterial == null){
					this.cachedMaterial = this.cachedImage.material;
					// Both materials are fetched on the first "active" only and are unloaded
					// together in OnDestroy.
					this.cachedLineMaterial = Resources.Load<Material>("LineMaterials/DotLine");
				}


				if(_obj != null){

					// With a world-space canvas, a focus rectangle only activates the object; no
					// outline, focus area or hole is set.
					if(this.root.renderMode != RenderMode.WorldSpace){
						Vector4 data = (Vector4)_obj;
						Rect rect = new Rect(data.x - data.z * 0.5f,data.y - data.w * 0.5f,data.z,data.w);
						PelreVio.InputController.instance.focusArea = rect;
						
						//描边
						if(line == null){
							this.line = new VectorLine("areaLine",new Vector2[8],cachedLineMaterial,15f);
							this.line.textureScale = 1f;
							VectorLine.canvas.enabled = true;
						}else{
							this.line.active = true;
							VectorLine.canvas.enabled = true;
						}
						this.line.MakeRect(rect);
						this.line.Draw();
						
						// Converts to canvas units relative to the canvas centre, with half
						// extents. Example: (640,360,200,100) at scale factor 2 on a 640x360
						// canvas becomes (320,180,100,50), then (0,0,50,25).
						data /= root.scaleFactor;
						data.x -= rootTrans.sizeDelta.x / 2;
						data.y -= rootTrans.sizeDelta.y / 2;
						data.z *= 0.5f;
						data.w *= 0.5f;
						this.cachedMaterial.SetVector("_Center",data);
						this.cachedImage.color = new Color(0f,0f,0f,0.7450981f);
					}
				}else{
					// With no focus area the material gets a zero-sized hole at the centre and a
					// lighter tint, and the outline and the input focus area are cleared.
					if(this.line != null){
						this.line.active = false;
						VectorLine.canvas.enabled = false;
					}
					PelreVio.InputController.instance.focusArea = new Rect(0f,0f,0f,0f);
					this.cachedMaterial.SetVector("_Center",new Vector4(0f,0f,0f,1f));
					this.cachedImage.color = new Color(0f,0f,0f,0.196078435f);
				}

			}else if(_command == "block"){
				// _obj must be a boxed bool here.
				this.group.blocksRaycasts = (bool)_obj;

			}else if(_command == "hide"){
				this.cachedObject.SetActive(false);
			}

		}

	}
}
