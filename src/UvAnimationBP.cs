/*
 * Moves the main texture's horizontal offset in one of two modes. With a nonzero blinkInterval it
 * jumps between the start and end offsets; otherwise it scrolls at speed units per second.
 */
using UnityEngine;

public class UvAnimationBP : MonoBehaviour
{
    public float startOffsetX;

    public float endOffsetX;

    public float speed;

    public float blinkInterval;

    private float _offsetX;

    private float _blinkTime;

    private float _curOffsetX;

    private void Start()
    {
        this._offsetX = this.startOffsetX;
    }

    private void Update()
    {
        if (this.renderer == null)
        {
            return;
        }
        if (this.blinkInterval != 0f)
        {
            this._blinkTime += Time.deltaTime;
            if (this._blinkTime >= this.blinkInterval)
            {
                // The jump picks the end offset when the last applied value equals the start
                // offset, and the start offset otherwise.
                this._offsetX = ((this._curOffsetX != this.startOffsetX) ? this.startOffsetX : this.endOffsetX);
                this._blinkTime = 0f;
            }
        }
        else
        {
            this._offsetX += Time.deltaTime * this.speed;
            if (this._offsetX > this.endOffsetX)
            {
                // Scrolling wraps to zero, not to startOffsetX, once the offset passes endOffsetX.
                this._offsetX = 0f;
            }
        }
        // The material is only written when the offset changed, which skips redundant
        // SetTextureOffset calls.
        if (this._offsetX != this._curOffsetX)
        {
            this.renderer.material.SetTextureOffset("_MainTex", new Vector2(this._offsetX, 0f));
            this._curOffsetX = this._offsetX;
        }
    }
}
