// Stand-in for the tk2d 2D sprite renderer (plain): sprites, text meshes, cameras and collections keep what is set on them; nothing is drawn, a text mesh prints each new text instead.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collection's sprites by name. It has no atlas, so any name asked for becomes one of its
/// sprites.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public int GetSpriteIdByName(string name)
	{
		var id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id >= 0) return id;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
		return spriteDefinitions.Count - 1;
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	private Color _color = Color.white;
	private Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get; set; }

	public int spriteId { get; set; }

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	/// <summary>
	/// Mirrored: a negative x scale.
	/// </summary>
	public bool FlipX
	{
		get { return _scale.x < 0f; }
		set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
	}

	/// <summary>
	/// The shown sprite of the collection, or null without one.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			return Collection != null && spriteId >= 0 && spriteId < Collection.spriteDefinitions.Count
				? Collection.spriteDefinitions[spriteId] : null;
		}
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public bool SetSprite(string spriteName)
	{
		if (Collection == null) return false;
		spriteId = Collection.GetSpriteIdByName(spriteName);
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

/// <summary>
/// ClipRect is the shown part of the sprite in 0..1 of its size.
/// </summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
	private Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect
	{
		get { return _clipRect; }
		set { _clipRect = value; }
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	private string _text = string.Empty;
	private Color _color = Color.white;

	public string text
	{
		get { return _text; }
		set
		{
			if (value != _text)
			{
				var path = name;
				for (var parent = transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
				System.Console.WriteLine("Text " + path + ": " + value);
			}
			_text = value;
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>
	/// Builds the mesh from the text in the engine; with nothing drawn, the text set is all there is.
	/// </summary>
	public void Commit()
	{
	}
}

public class tk2dCamera : MonoBehaviour
{
	private float _zoomFactor = 1f;
	public bool forceResolutionInEditor;
	public Vector2 forceResolution = new Vector2(1024f, 768f);

	public float ZoomFactor
	{
		get { return _zoomFactor; }
		set { _zoomFactor = value; }
	}

	/// <summary>
	/// The world area the camera shows, relative to its position: the screen at one unit a pixel,
	/// divided by the zoom.
	/// </summary>
	public Rect ScreenExtents
	{
		get
		{
			var w = Screen.width / _zoomFactor;
			var h = Screen.height / _zoomFactor;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}
