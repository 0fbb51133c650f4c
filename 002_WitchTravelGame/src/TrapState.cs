/*
 * Wraps one trap's sprite, chosen by trap ID, and reads its position and size from that sprite.
 * Direction is always stored, but only MoveLift and Burner traps pass it on to the sprite.
 */
using SharpDX;

using WitchTravel.GUI;
using WitchTravel.Resource;

namespace WitchTravel.Game {
// トラップの状態
internal sealed class TrapState {
	internal readonly int Id;
	internal int Pattern;
	internal Sprite Sprite;
	Sprite.SpriteDirection direction;
	internal TrapState(int id)
	{
		this.Id = id;
		this.Sprite = new Sprite(BitmapResource.Array[BitmapResource.Trap.GetNumber(id)]);
	}

	internal RectangleF Rect {
		get {
			return this.Sprite.Rect;
		}
	}

	internal Sprite.SpriteDirection Direction {
		get {
			return this.direction;
		}
		set {
            // Other trap types keep their sprite's default facing, while Direction still returns
            // the stored value.
            if (this.Id == TrapData.MoveLift || this.Id == TrapData.Burner) this.Sprite.Direction = value;
			this.direction = value;
		}
	}

	internal float X {
		get {
			return this.Rect.X;
		}
		set {
			this.Sprite.X = value;
		}
	}

	internal float Y {
		get {
			return this.Rect.Y;
		}
		set {
			this.Sprite.Y = value;
		}
	}

	internal float Width {
		get {
			return this.Sprite.Width;
		}
	}

	internal float Height {
		get {
			return this.Sprite.Height;
		}
	}

	internal void Draw(Display.DrawingContext dc)
	{
		dc.DrawSprite(this.Sprite);
	}
}
}
