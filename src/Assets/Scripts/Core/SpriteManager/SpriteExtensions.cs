namespace Assets.Scripts.Core.SpriteManager
{
    public static class SpriteExtensions
    {
        /// <summary>
        /// Sets the sprite's opacity and keeps its colour.
        /// </summary>
        public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
        {
            var color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
    }
}
