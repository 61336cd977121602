// Stand-in for UnityEngine.UI's Image (engine stand-in; no Unity here; nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public bool preserveAspect { get; set; }

        // The size of the sprite in pixels (the canvas's reference is 100 pixels per unit, as the sprites').
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
