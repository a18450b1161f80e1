/*
 * Wraps an SVG renderer in an NGUI widget so it follows the widget's size, color and draw order.
 * Each update copies the color to the renderer, each render copies the draw call's queue and
 * sorting order, and each fill rescales the renderer to the widget's width and height.
 */
using UnityEngine;


[ExecuteInEditMode, AddComponentMenu("NGUI/UI/UI SVG")]
public class UISVG : UIWidget
{
	#region Fields

	[HideInInspector][SerializeField] protected SVGImporter.SVGRenderer _svg;
	[HideInInspector][SerializeField] private Material mMat;

	[SerializeField][HideInInspector] private Shader mShader = null;

	#endregion

	#region Properties

	public SVGImporter.SVGRenderer svg
	{
		get
		{
			return _svg;
		}
		set
		{
			if (_svg != value)
			{
				// The widget leaves its panel before the renderer is swapped, and CreatePanel adds
				// it back with the new renderer.
				RemoveFromPanel();

				_svg = value;

				CreatePanel();
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();

		// Removing before adding keeps the handler attached only once if OnInit runs again.
		onRender -= OnRender;
		onRender += OnRender;
	}

	private void OnRender(Material m)
	{
		if (drawCall != null && _svg != null)
		{
			int queue = drawCall.renderQueue;
			int order = drawCall.sortingOrder;

			_svg.meshRenderer.material.renderQueue = queue;
			_svg.sortingOrder = order;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (_svg != null)
		{
			_svg.color = color;
		}
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 v = Vector4.zero;
		// Alpha zero makes the quad invisible, and with all corners at the origin it has no area.
		Color32 col = new Color32(255, 255, 255, 0);

		geometry.verts.Add( new Vector3(v.x, v.y) );
		geometry.verts.Add( new Vector3(v.x, v.w) );
		geometry.verts.Add( new Vector3(v.z, v.w) );
		geometry.verts.Add( new Vector3(v.z, v.y) );

		geometry.uvs.Add( new Vector2(0f, 0f) );
		geometry.uvs.Add( new Vector2(0f, 1f) );
		geometry.uvs.Add( new Vector2(1f, 1f) );
		geometry.uvs.Add( new Vector2(1f, 0f) );

		geometry.cols.Add(col);
		geometry.cols.Add(col);
		geometry.cols.Add(col);
		geometry.cols.Add(col);

		if (_svg != null)
		{
			var bounds = _svg.vectorGraphics.bounds;
			// Example: a 200x100 widget over SVG bounds of 50x25 gives a local scale of (4, 4, 1).
			float scaleX = mWidth / bounds.size.x;
			float scaleY = mHeight / bounds.size.y;

			_svg.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		}
	}

	public override Material material
	{
		get
		{
			// The getter ignores mMat and returns the renderer's shared material, or null when
			// there is no renderer.
			return (_svg != null && _svg.meshRenderer != null) ? _svg.meshRenderer.sharedMaterial : null;
		}
		set
		{
			if (mMat != value)
			{
				RemoveFromPanel();

				mMat = value;
				MarkAsChanged();
			}
		}
	}

	public override Shader shader
	{
		get
		{
			if (_svg != null && _svg.meshRenderer != null &&  _svg.meshRenderer.sharedMaterial != null) return _svg.meshRenderer.sharedMaterial.shader;

			return null;
		}
		set
		{
			if (mShader != value)
			{
				RemoveFromPanel();

				mShader = value;

				if (mMat == null) 
				{
					MarkAsChanged();
				}
			}
		}
	}

	#endregion
}
