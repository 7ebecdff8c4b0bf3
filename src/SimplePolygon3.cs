/*
 * Draws a flat quad whose local size is a pixel rectangle of the material's main texture, with
 * that rectangle as UVs and BaseColor as vertex color. Visibility comes from the serialized
 * Visible field. calculateParams enables the renderer and forces Visible to false when no material
 * has a main texture. Late update applies any change flagged by DirtyFlag and then sets enabled
 * from Visible. The mesh is rebuilt every update in the editor, but while playing only when
 * DirtyFlag is set.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SimplePolygon3 : LocalMono {
	#region PublicValI
	public bool Visible;
	public Color BaseColor;
	public int TextureSourceLeft;
	public int TextureSourceTop;
	public int TextureSourceWidth;
	public int TextureSourceHeight;
	public bool IsMeshCollider;
	#endregion

	Mesh myMesh = null;
	bool validTextureFlag;
	Texture texture;
	
    // DirtyFlagは自動でfalseになるから毎回更新命令を出す必要があるのか、それを外部に伝えるのはだるすぎるからここで即時更新
    public bool DirtyFlag { get; set; }

	protected override void onAwake() {
		base.onAwake();
		myMesh = null;
		calculateParams();

	}

	protected override void onUpdate() {
		base.onUpdate();
		if(!Application.isPlaying) {
			calculateParams();
		}else if(DirtyFlag) {
			calculateParams();
		}
	}

	protected override void onLateUpdate() {
		base.onLateUpdate();

		// DirtyFlag is checked again so a change made after onUpdate ran this frame is applied
		// before Visible reaches the renderer.
		if(DirtyFlag) {
			calculateParams();
		}

		DirtyFlag = false;

		//1フレ目にコードで呼ばれていても認識しない（原因不明）のでこのタイミングで必ずvisibleを反映させる
		//一旦必ずenabled=trueありきで、VisibleがfalseになったらVisibleで非表示にする
		this.GetComponent< Renderer >().enabled = Visible;
	}

	void OnDestroy() {
		LocalMono.destroySafety(myMesh);
	}

    /// <summary>
    /// The alpha is applied at once, without waiting for DirtyFlag. Before the mesh exists, it is
    /// only stored in BaseColor.
    /// </summary>
    public void SetAlpha(float a) {
        BaseColor.a = a;
        if (null == myMesh) return; 

        refreshColor();
        myMesh.RecalculateBounds();
    }

	protected virtual void onPreCalculateParams() {
	}

	void calculateParams() {

		if(null == myMesh) {
			myMesh = MeshCreator.CreateMesh();
			myMesh.name = "SimplePolygon3";
			this.GetComponent<MeshFilter>().mesh = myMesh;
		}

		onPreCalculateParams();
		checkTexture();


		recalculateSize();

		refreshColor();
		reculclateUv();
		myMesh.RecalculateBounds();
		
		//MeshColliderがあれば
		var mc = gameObject.GetComponent<MeshCollider>();
		// The collider shares this mesh, so it follows every rebuild. With the flag off, any
		// existing collider is removed.
		if(IsMeshCollider) {
			if(null == mc) {
				mc = gameObject.AddComponent<MeshCollider>();
			}
			mc.sharedMesh = myMesh;
		}else {
			destroySafety(mc);
		}

		this.GetComponent< Renderer >().enabled = true;

		//有効なテクスチャが無ければ非表示に
		if(validTextureFlag == false)
			Visible = false;

		DirtyFlag = false;
	}

	void recalculateSize() {
		// Abs keeps the extents positive, so width -128 still gives corners at ±64. The UVs use
		// the signed width, so sizeU turns negative and the texture is mirrored.
		float halfW = Mathf.Abs(0.5f * TextureSourceWidth);
		float halfH = Mathf.Abs(0.5f * TextureSourceHeight);

		myMesh.vertices = new Vector3[4] {
			new Vector3( -halfW,  halfH, 0f ),
			new Vector3(  halfW,  halfH, 0f ),
			new Vector3( -halfW, -halfH, 0f ),
			new Vector3(  halfW, -halfH, 0f )};

	}

	void reculclateUv() {
		if(texture==null) return;

		// V is flipped because Unity's V runs up from the bottom. A 256x256 texture with Left 64,
		// Top 0, Width 128 and Height 64 gives UVs from (0.25, 1) to (0.75, 0.75).
		float topV = (float)TextureSourceTop / (float)texture.height;
		float leftU = (float)TextureSourceLeft / (float)texture.width;
		float sizeU = (float)TextureSourceWidth / (float)texture.width;
		float sizeV = (float)TextureSourceHeight / (float)texture.height;

		myMesh.uv = new Vector2[4] {
			new Vector2( leftU, 1f - topV),
			new Vector2( leftU + sizeU,  1f - topV),
			new Vector2( leftU,  1f - topV - sizeV),
			new Vector2( leftU + sizeU, 1f - topV - sizeV)
		};
	}

	void refreshColor() {
		// Only the color entries the mesh already has are overwritten; the array is never resized.
		var cols = myMesh.colors;
		for ( int i = 0; i < cols.Length; ++i )
				cols[i] = BaseColor;
		myMesh.colors = cols;
	}

	void checkTexture() {
		var mats = this.GetComponent<MeshRenderer>().sharedMaterials;

		validTextureFlag = true;
		texture = null;
		if(mats.Length==0) {
			validTextureFlag = false;
			return;
		}

		validTextureFlag = false;
		// The first non-null material with a main texture supplies the texture; if there is none,
		// the texture counts as invalid.
		foreach(var m in mats) {
			if(null == m) continue;
			if(null != m.mainTexture) {
				texture = m.mainTexture;
				validTextureFlag = true;
				break;
			}
		}

	}

	/*
	 *  テクスチャを変更する
	 */
	public void ChangeTexture(Texture tex) {
		// Renderer.materials gives this renderer its own copies. UVs follow the new texture's size
		// only on the next calculateParams.
		var mats = this.GetComponent<MeshRenderer>().materials;
		if(mats.Length==0)	return;

		foreach(var m in mats) {
			if(null == m) continue;
			m.mainTexture = tex;
		}
	}

	public void SetMaterial(Material i_m) {
		this.GetComponent<MeshRenderer>().material = i_m;
	}
	
	/*
	 * Set/Get LocalPosition
	 */
	public void SetLocalPosition(float x, float y) {
		var pos = this.transform.localPosition;
		pos.x = x;
		pos.y = y;
		this.transform.localPosition = pos;
	}
	public void SetLocalPosition(Vector2 v) {
		var pos = this.transform.localPosition;
		pos.x = v.x;
		pos.y = v.y;
		this.transform.localPosition = pos;
	}
	public Vector3 GetLocalPosition() {
		var pos = this.transform.localPosition;
		return pos;
	}

	/*
	 * Set/Get gLocalPosition
	 */
	public void SetGrobalPosition(float x, float y) {
		var pos = this.transform.position;
		pos.x = x;
		pos.y = y;
		this.transform.position = pos;
	}
	public void SetGrobalPosition(Vector2 v) {
		var pos = this.transform.position;
		pos.x = v.x;
		pos.y = v.y;
		this.transform.position = pos;
	}
	public Vector3 GetGrobalPosition() {
		var pos = this.transform.position;
		return pos;
	}

	public void SetGrayOut(bool b) {
		// The color is gray 0.2 or white, both opaque, which replaces any alpha set by SetAlpha.
		// DirtyFlag makes late update push the color to the mesh.
		var tmp = new Color();
		if(b == true) {
			tmp.r = 0.2f;
			tmp.g = 0.2f;
			tmp.b = 0.2f;
			tmp.a = 1.0f;
		} else {
			tmp.r = 1.0f;
			tmp.g = 1.0f;
			tmp.b = 1.0f;
			tmp.a = 1.0f;
		}

		BaseColor = tmp;
		DirtyFlag = true;
	}

}
