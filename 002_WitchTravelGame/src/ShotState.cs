/*
 * Wraps one attack's sprite, built from the bitmap whose ID is passed in, and exposes its
 * position, size and facing so callers can move and draw the shot. Position setters write straight
 * to the sprite, and the getters read back through the sprite's rectangle. The Direction setter
 * keeps a logical direction apart from the drawn one. Pattern, StartPointFlag and HasCheck are
 * plain fields that nothing in this class reads.
 */
namespace WitchTravel.Game
{
    using System;
    using SharpDX;
    using WitchTravel.GUI;
    using static WitchTravel.GUI.Display;
    using WitchTravel.Resource;

    /// <summary>
    /// 攻撃の状態を表します。
    /// </summary>
    internal sealed class ShotState
    {
        // 画像ファイルのID番号です。
        internal int Id;

        // 飛ばし方のパターン番号です。
        internal int Pattern;

        // 始点フラグです。
        internal int StartPointFlag;

        // 方向改変を防ぐフラグです。
        internal bool HasCheck;

        /// <summary>
        /// Created once in the constructor from BitmapResource.Array[id]; every position, size and
        /// draw call goes through it.
        /// </summary>
        private Sprite sprite;
        /// <summary>
        /// Logical direction returned by Direction; for the bomb image it can differ from the
        /// direction the sprite is drawn with.
        /// </summary>
        private Sprite.SpriteDirection direction;

        private int power;

        /// <summary>
        /// ShotStateクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="id">
        /// 攻撃に使用する画像のID番号です。
        /// </param>
        /// <param name="power">
        /// 攻撃のパワーです。
        /// </param>
        internal ShotState(int id, int power)
        {
            this.Id = id;
            // Power has a private setter, so the value given here stays fixed for the life of the
            // shot.
            this.Power = power;
            this.sprite = new Sprite(BitmapResource.Array[id]);
        }

        internal int Power
        {
            get
            {
                return this.power;
            }

            private set
            {
                this.power = value;
            }
        }

        internal RectangleF Rect
        {
            get
            {
                return this.sprite.Rect;
            }
        }

        internal Sprite.SpriteDirection Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                // For the bomb image the sprite keeps its drawn direction while the logical
                // direction still changes, so code reading Direction sees the new value.
                if (this.Id != BitmapResource.Bomb)
                {
                    this.sprite.Direction = value;
                }

                this.direction = value;
            }
        }

        internal float X
        {
            get
            {
                return this.Rect.X;
            }

            set
            {
                // There is no separate position field, so X and Y always report what the sprite's
                // rectangle holds.
                this.sprite.X = value;
            }
        }

        internal float Y
        {
            get
            {
                return this.Rect.Y;
            }

            set
            {
                this.sprite.Y = value;
            }
        }

        internal float Width
        {
            get
            {
                return this.sprite.Width;
            }
        }

        internal float Height
        {
            get
            {
                return this.sprite.Height;
            }
        }

        /// <summary>
        /// 攻撃を描画する方法を制御するときに呼び出されます。
        /// </summary>
        /// <param name="dc">
        /// 攻撃の描画に使用する描画コンテキストです。
        /// </param>
        internal void Draw(DrawingContext dc)
        {
            // Draws the sprite at its last set position and drawn direction.
            dc.DrawSprite(this.sprite);
        }
    }
}
