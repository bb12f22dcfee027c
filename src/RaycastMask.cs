/*
 * Raycast filter that lets a screen point hit the Image only where the sprite pixel under it has
 * alpha above 0. The point is taken into the rect, measured from its lower-left corner, and then
 * mapped to a texture pixel. Sliced images map their borders one to one and stretch the middle;
 * every other type stretches the whole sprite. The texture must be readable: if it isn't, an error
 * is logged, the component destroys itself and the hit is refused. _image is set in Start, so
 * raycasts need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent (typeof (Image))]  
[RequireComponent (typeof(RectTransform))]  
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter 
{
	//由于有些贴图本身是半透明的，所以该接口返回false时避免去取贴图得alpha值
	Image _image;
	Sprite _sprite;
	void Start()
	{
		_image = GetComponent<Image>();
	}

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) 
	{
		// The sprite is read again on every call, so a sprite swapped at runtime is used right
		// away.
		_sprite = _image.sprite;
		RectTransform tPara = (RectTransform)this.transform;
		// (x,y)为屏幕上生成的点坐标  
		Vector2 tLocalPos;  
		// The local point is relative to the pivot. With pivot 0.5 and width 100, local x -50
		// becomes 0 from the left edge.
		RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)this.transform, sp,eventCamera, out tLocalPos);  

		//转为相对于左下角原点的坐标
		Vector2 tRealPos = new Vector2(tLocalPos.x + tPara.pivot.x * tPara.rect.width, tLocalPos.y + tPara.pivot.y * tPara.rect.height);
		Rect textureRect = _sprite.textureRect;
		Rect destRect = tPara.rect;
		int x = 0, y = 0;
		switch (_image.type) {
		case Image.Type.Simple:
		default:
			// Scales across the whole texture rect: a texture width of 64 on a rect 128 wide maps
			// x 64 to pixel 32.
			x = Mathf.FloorToInt(textureRect.x + textureRect.width * tRealPos.x / destRect.width);
			y = Mathf.FloorToInt(textureRect.y + textureRect.height * tRealPos.y / destRect.height);
			break;
		case Image.Type.Sliced:
			// Sprite borders are left (x), bottom (y), right (z) and top (w).
			Vector4 borders = _sprite.border;
			// Points inside a border keep their pixel offset from that edge. Points in the middle
			// are scaled from the stretched centre of the rect to the texture's centre width.
			if (tRealPos.x < borders.x)
				x = Mathf.FloorToInt(textureRect.x + tRealPos.x);
			else if (tRealPos.x > destRect.width - borders.z)
				x = Mathf.FloorToInt(textureRect.x + textureRect.width - (destRect.width - tRealPos.x));
			else
				x = Mathf.FloorToInt(textureRect.x + borders.x + (tRealPos.x - borders.x) / (destRect.width - borders.x - borders.z) * (textureRect.width - borders.x - borders.z));

			if (tRealPos.y < borders.y)
				y = Mathf.FloorToInt(textureRect.y + tRealPos.y);
			else if (tRealPos.y > destRect.height - borders.w)
				y = Mathf.FloorToInt(textureRect.y + textureRect.height - (destRect.height - tRealPos.y));
			else
				y = Mathf.FloorToInt(textureRect.y + borders.y + (tRealPos.y - borders.y) / (destRect.height - borders.y - borders.w) * (textureRect.height - borders.y - borders.w));
			break;


		}
		try {
			// GetPixel throws UnityException when the texture isn't readable.
			Color color = _sprite.texture.GetPixel(x, y);
			return color.a > 0;
		}
		catch (UnityException) {
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			// Removes only this component, so later raycasts on the Image are no longer filtered.
			Destroy(this);
			return false;
		}
	}
}
