/*
 * Checks the sprite and polygon helpers. The areas covered are quads built from texture pixels,
 * colour and grey-out, texture changes, mesh colliders, number tweens and move, scale and fade
 * animations on several kinds of object. They also include child searches, screen-scaled
 * positions, material replacement, touch dispatch through camera raycasts, the active-state
 * crawler and the prefab controller. Poly builds a polygon of kind 1, 2 or 3 on a 256-pixel
 * texture and runs one frame so its mesh exists; most tests then change a setting, set DirtyFlag
 * and run a frame before reading the mesh or renderer back. Receiver records the arguments of each
 * OnTouch message so the touch tests can count and read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LocalExt;
using UnityEngine;
using Xunit;
using GF = LocalExt.GameObjectHelper.LocalXYFlag;
using PF = LocalExt.SimplePolygonHelper.LocalXYFlag;
using SF = LocalExt.SpriteRendererHelper.LocalXYFlag;

public class SpriteTests : GameTest
{
	class Receiver : MonoBehaviour
	{
		public List<object[]> Got = new List<object[]>();

		void OnTouch(object[] a)
		{
			Got.Add(a);
		}
	}

	static Texture2D Tex(int size = 256)
	{
		return new Texture2D(size, size);
	}

	static Mesh MeshOf(Component c)
	{
		return c.GetComponent<MeshFilter>().mesh;
	}

	/// <summary>
	/// Kind 3 makes a SimplePolygon3, kind 2 a SimplePolygon2 and any other kind a SimplePolygon;
	/// kind 3 is made visible first. The source rectangle starts at pixel (64, 32) of the texture
	/// and is w by h pixels.
	/// </summary>
	static dynamic Poly(int kind, int w = 128, int h = 64, bool collider = false, Material[] mats = null)
	{
		GameObject go = new GameObject("poly");
		go.AddComponent<MeshRenderer>().materials = mats ?? new[] { new Material { mainTexture = Tex() } };
		dynamic p = kind == 3 ? (dynamic)go.AddComponent<SimplePolygon3>() : kind == 2 ? go.AddComponent<SimplePolygon2>() : go.AddComponent<SimplePolygon>();
		if (kind == 3) {
			p.Visible = true;
		}
		p.TextureSourceLeft = 64;
		p.TextureSourceTop = 32;
		p.TextureSourceWidth = w;
		p.TextureSourceHeight = h;
		p.IsMeshCollider = collider;
		// DirtyFlag and the frame after it make the polygon build its mesh, so callers can read it
		// at once.
		p.DirtyFlag = true;
		Frames(1);
		return p;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	[Theory]
	[InlineData(1, 128)]
	[InlineData(3, 128)]
	[InlineData(3, -128)]
	public void PolygonBuildsQuadFromTexturePixels(int kind, int w)
	{
		Mesh m = MeshOf(Poly(kind, w));
		// The quad is centred on its object, so a 128 by 64 source gives corners at ±64, ±32. A
		// width of -128 gives the same corners.
		Assert.Equal(new[] { new Vector3(-64, 32, 0), new Vector3(64, 32, 0), new Vector3(-64, -32, 0), new Vector3(64, -32, 0) }, m.vertices);
		// u runs from 64/256 = .25 to .25 + w/256, which is .75 for 128 and -.25 for -128. v
		// counts down from the top: 1 - 32/256 = .875 to 1 - 96/256 = .625.
		float u = .25f + w / 256f;
		Assert.Equal(new[] { new Vector2(.25f, .875f), new Vector2(u, .875f), new Vector2(.25f, .625f), new Vector2(u, .625f) }, m.uv);
	}

	[Theory]
	[InlineData(1, .4f)]
	[InlineData(3, .2f)]
	public void AlphaAppliesAtOnceGrayOutAtNextFrame(int kind, float gray)
	{
		dynamic p = Poly(kind);
		Mesh m = MeshOf(p);
		// SetAlpha changes the mesh colours at once. SetGrayOut waits a frame and then sets all
		// four colours to grey with alpha 1, dropping the .5: grey is .4 for kind 1 and .2 for
		// kind 3.
		p.SetAlpha(.5f);
		Assert.All(m.colors, c => Assert.Equal(.5f, c.a));
		p.SetGrayOut(true);
		Assert.Equal(.5f, m.colors[0].a);
		Frames(1);
		Assert.Equal(4, m.colors.Length);
		Assert.All(m.colors, c => Assert.Equal(new Color(gray, gray, gray, 1), c));
		p.SetGrayOut(false);
		Frames(1);
		Assert.All(m.colors, c => Assert.Equal(new Color(1, 1, 1, 1), c));
	}

	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	public void ChangeTextureRemapsUvsAndNoTextureHides(int kind)
	{
		dynamic p = Poly(kind);
		Renderer r = ((Component)p).GetComponent<Renderer>();
		Assert.True(r.enabled);
		Texture t = Tex(512);
		// With a 512-pixel texture, the same pixel rectangle maps to smaller uvs: the top-right
		// corner becomes (64+128)/512 = .375 and 1 - 32/512 = .9375. A null texture turns the
		// renderer off.
		p.ChangeTexture(t);
		p.DirtyFlag = true;
		Frames(1);
		Assert.Same(t, r.material.mainTexture);
		Assert.Equal(new Vector2(.375f, .9375f), MeshOf(p).uv[1]);
		Assert.True(r.enabled);
		p.ChangeTexture(null);
		p.DirtyFlag = true;
		Frames(1);
		Assert.False(r.enabled);
	}

	[Theory]
	[InlineData(2, 0, false)]
	[InlineData(2, 1, false)]
	[InlineData(2, 2, true)]
	[InlineData(1, 2, false)]
	public void PolygonShowsOnlyWithATextureAndWhenVisible(int kind, int set, bool shown)
	{
		// The three sets are no materials, one material with no texture, and a null first slot
		// before a textured material. Kind 2 is expected to show only with the third set, and kind
		// 1 stays hidden even with it.
		Material[][] sets = { new Material[0], new[] { new Material() }, new[] { null, new Material { mainTexture = Tex() } } };
		Component p = Poly(kind, mats: sets[set]);
		Assert.Equal(shown, p.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void Polygon3RendererFollowsVisibleAcrossRebuilds()
	{
		SimplePolygon3 p = Poly(3);
		Renderer r = p.GetComponent<Renderer>();
		// Setting Visible false with a rebuild hides the renderer. Setting it true brings the
		// renderer back by the next frame, with no DirtyFlag needed.
		p.Visible = false;
		p.DirtyFlag = true;
		Frames(1);
		Assert.False(r.enabled);
		p.Visible = true;
		Frames(1);
		Assert.True(r.enabled);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void MeshColliderFollowsFlag(int kind)
	{
		dynamic p = Poly(kind);
		Component c = p;
		Assert.Null(c.GetComponent<MeshCollider>());
		// Two rebuilds with the flag on must leave one collider, not one per rebuild, and it must
		// use the polygon's own mesh. Turning the flag off removes the collider at the next
		// rebuild.
		p.IsMeshCollider = true;
		p.DirtyFlag = true;
		Frames(1);
		p.DirtyFlag = true;
		Frames(1);
		Assert.Single(c.GetComponentsInChildren<MeshCollider>());
		Assert.Same(MeshOf(c), c.GetComponent<MeshCollider>().sharedMesh);
		p.IsMeshCollider = false;
		p.DirtyFlag = true;
		Frames(1);
		Assert.Null(c.GetComponent<MeshCollider>());
	}

	[Fact]
	public void AnimationNumberStepsEvenlyAndFinishesOnce()
	{
		// From 2 to 10 in 4 frames, each step is (10-2)/4 = 2, giving 4, 6, 8, 10 and then holding
		// at 10. Both finish callbacks run once, together, on the fourth frame: 1 + 10 = 11.
		AnimationNumber an = new AnimationNumber(2, 10, 4);
		int fin = 0;
		an.AddOnFinish(() => fin++);
		an.AddOnFinish(() => fin += 10);
		Assert.Equal(2f, an.Current);
		List<float> seen = new List<float>();
		List<int> fins = new List<int>();
		for (int i = 0; i < 6; i++) {
			an.Frame();
			seen.Add(an.Current);
			fins.Add(fin);
		}
		Assert.Equal(new[] { 4f, 6f, 8f, 10f, 10f, 10f }, seen);
		Assert.Equal(new[] { 0, 0, 0, 11, 11, 11 }, fins);
		// With zero frames, Current is the end value at once, and the callback runs only once
		// however many frames follow, taking fin from 11 to 12.
		AnimationNumber zero = new AnimationNumber(2, 10, 0);
		zero.AddOnFinish(() => fin++);
		Assert.Equal(10f, zero.Current);
		zero.Frame();
		zero.Frame();
		Assert.Equal(12, fin);
	}

	[Theory]
	[InlineData(0, 'a')]
	[InlineData(0, 'x')]
	[InlineData(0, 'y')]
	[InlineData(0, 'w')]
	[InlineData(0, 'h')]
	[InlineData(1, 'a')]
	[InlineData(2, 'a')]
	[InlineData(2, 'x')]
	[InlineData(2, 'y')]
	[InlineData(2, 'w')]
	[InlineData(2, 'h')]
	[InlineData(3, 'x')]
	[InlineData(3, 'y')]
	[InlineData(3, 'b')]
	[InlineData(3, 'w')]
	[InlineData(3, 'h')]
	[InlineData(3, 's')]
	public void TweenEndsAfterItsFramesAndFinishesOnce(int target, char kind)
	{
		// Target 0 is a SimplePolygon2, 1 a SimplePolygon3, 2 a SpriteRenderer and 3 a bare
		// Transform. For kind, a is alpha, x and y are moves, w and h are scales, b moves both
		// axes and s scales both.
		Component c = target == 0 ? Poly(2) : target == 1 ? Poly(3) : target == 2 ? new GameObject("t").AddComponent<SpriteRenderer>() : new GameObject("t").transform;
		GameObject go = c.gameObject;
		Transform t = go.transform;
		MonoBehaviour mono = go.AddComponent<Receiver>();
		t.localPosition = new Vector3(1, 1, 3);
		Vector3 pos = t.localPosition, scl = t.localScale, atFinish = default(Vector3);
		// Alpha tweens go from 1 to .5 and all others from 1 to 6, each over 4 frames.
		AnimationNumber an = new AnimationNumber(1, kind == 'a' ? .5f : 6, 4);
		int fin = 0;
		Action done = () => { fin++; atFinish = t.localPosition; };
		bool isX = kind == 'x' || kind == 'w', move = kind == 'x' || kind == 'y';
		Func<float> alpha = () => MeshOf(c).colors[0].a;
		if (c is SimplePolygon sp) {
			if (kind == 'a') {
				sp.StartAlphaFading(mono, an, done);
			} else if (move) {
				sp.startMoveAnimation(mono, an, done, isX ? PF.X : PF.Y);
			} else {
				sp.startScaleAnimation(mono, an, done, isX ? PF.X : PF.Y);
			}
		} else if (c is SimplePolygon3 p3) {
			p3.StartAlphaFading(mono, an, done);
		} else if (c is SpriteRenderer sr) {
			alpha = () => sr.color.a;
			if (kind == 'a') {
				sr.StartAlphaFading(mono, an, done);
			} else if (move) {
				sr.startMoveAnimation(mono, an, done, isX ? SF.X : SF.Y);
			} else {
				sr.startScaleAnimation(mono, an, done, isX ? SF.X : SF.Y);
			}
		} else {
			GF f = kind == 's' ? GF.Both : isX ? GF.X : GF.Y;
			if (move) {
				go.startMoveAnimation(mono, 5, an, done, f);
			} else if (kind == 'b') {
				go.startMoveAnimationXY(mono, 5, 5, an, new AnimationNumber(1, 6, 4), done);
			} else {
				go.startScaleAnimation(mono, an, done, f);
			}
		}
		// The finish callback must not have run after two frames, and must have run exactly once
		// after the third.
		Frames(2);
		Assert.Equal(0, fin);
		Frames(1);
		Assert.Equal(1, fin);
		// Only the tweened axes end at 6; the z of 3 and every untouched axis keep their starting
		// values.
		if (kind == 'x' || kind == 'b') {
			pos.x = 6;
		}
		if (kind == 'y' || kind == 'b') {
			pos.y = 6;
		}
		if (kind == 'w' || kind == 's') {
			scl.x = 6;
		}
		if (kind == 'h' || kind == 's') {
			scl.y = 6;
		}
		if (kind == 'a') {
			Assert.Equal(.5f, alpha());
		}
		// For the GameObject helpers, the position must already be at its end value when the
		// callback runs.
		if (target == 3 && (move || kind == 'b')) {
			Assert.Equal(pos, atFinish);
		}
		// Two more frames must neither run the callback again nor move or scale the object any
		// further.
		Frames(2);
		Assert.Equal(1, fin);
		Assert.Equal(pos, t.localPosition);
		Assert.Equal(scl, t.localScale);
	}

	[Fact]
	public void ChildSearchIsDepthFirstBelowTheObject()
	{
		GameObject root = new GameObject("B");
		Receiver mb = root.AddComponent<Receiver>();
		GameObject a = Child(root, "A"), b1 = Child(a, "B"), b2 = Child(b1, "B"), b3 = Child(root, "B");
		b3.AddComponent<MeshFilter>();
		// The search starts below the object, so the root, itself named B, is never returned. It
		// goes depth first, so a's child b1 comes before the root's later child b3, and the full
		// list is b1, b2, b3.
		Assert.Same(b1, mb.GetGameObjectFromChildren("B"));
		Assert.Same(b1.transform, a.transform.GetComponentFromChildren<Transform>("B"));
		Assert.Equal(new[] { b1, b2, b3 }, root.transform.GetGameObjectsFromChildren("B"));
		// This gives null because b1, the first B, has no MeshFilter; b3's MeshFilter is never
		// reached.
		Assert.Null(mb.GetComponentFromChildren<MeshFilter>("B"));
		Assert.Null(mb.GetGameObjectFromChildren("C"));
		Assert.Null(mb.GetComponentFromChildren<Transform>("C"));
		Assert.Empty(b2.transform.GetGameObjectsFromChildren("B"));
	}

	[Fact]
	public void SetLocalPosScalesByScreenHeight()
	{
		Transform t = new GameObject("p").transform;
		t.localPosition = new Vector3(7, 8, 9);
		// Each setter scales its value by a factor tied to Screen.height and returns the transform
		// so calls chain. At the starting height the factor halves x, y and z (100 to 50, -200 to
		// -100, 40 to 20); at a height of 480 it doubles.
		t.SetLocalPosX(100);
		Assert.Equal(new Vector3(50, 8, 9), t.localPosition);
		t.SetLocalPosY(-200).SetLocalPosZ(40);
		Assert.Equal(new Vector3(50, -100, 20), t.localPosition);
		Screen.height = 480;
		t.SetLocalPosX(100);
		Assert.Equal(200f, t.localPosition.x);
	}

	[Fact]
	public void FindAndSetMaterialFillsEverySlotOfFirstMatches()
	{
		GameObject root = new GameObject("root"), a = Child(root, "A");
		Material old = new Material { mainTexture = new Texture2D(1, 1) }, mat = new Material { mainTexture = new Texture2D(2, 2) };
		Renderer[] rs = { a.AddComponent<MeshRenderer>(), Child(a, "B").AddComponent<MeshRenderer>(), Child(root, "B").AddComponent<MeshRenderer>() };
		foreach (Renderer r in rs) {
			r.materials = new[] { old, old, old };
		}
		// Each name is searched depth first from root, and only its first match is set. For B that
		// match is a's child, not the root's own B, and the missing name is skipped without
		// stopping the rest. All three material slots of each matched renderer take the new
		// material.
		root.AddComponent<Receiver>().FindAndSetMaterial(mat, "A", "missing", "B");
		Assert.Equal(new[] { mat.mainTexture, mat.mainTexture, mat.mainTexture }, rs[0].materials.Select(m => m.mainTexture));
		Assert.Equal(new[] { mat.mainTexture, mat.mainTexture, mat.mainTexture }, rs[1].materials.Select(m => m.mainTexture));
		Assert.Equal(new[] { old.mainTexture, old.mainTexture, old.mainTexture }, rs[2].materials.Select(m => m.mainTexture));
	}

	static void Cam()
	{
		// The orthographic camera sits at z -10 and casts its rays along +z, so they cross the
		// quads lying at z 0.
		new GameObject("cam").AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
	}

	static Receiver Touchable(float x, bool collider = true)
	{
		// A 2 by 2 quad on the horizontal centre line at x, with a mesh collider unless collider
		// is false.
		Component p = Poly(1, 2, 2, collider);
		p.transform.localPosition = new Vector3(x, 0, 0);
		return p.gameObject.AddComponent<Receiver>();
	}

	static void Press(TouchPhase phase, float x = 540)
	{
		// A single touch at screen point (x, 960) in the given phase; MouseProcess then sends
		// OnTouch with "arg" to the objects under it.
		Input.touches = new[] { new Touch { position = new Vector2(x, 960), phase = phase } };
		UserInput.MouseProcess("OnTouch", "arg");
	}

	[Theory]
	[InlineData(TouchPhase.Began, UserInput.KeyState.Down)]
	[InlineData(TouchPhase.Moved, UserInput.KeyState.Button)]
	[InlineData(TouchPhase.Stationary, UserInput.KeyState.Button)]
	[InlineData(TouchPhase.Ended, UserInput.KeyState.Up)]
	[InlineData(TouchPhase.Canceled, UserInput.KeyState.Up)]
	public void TouchOnPolygonSendsKeyState(TouchPhase phase, UserInput.KeyState state)
	{
		Cam();
		Receiver r = Touchable(0);
		Press(phase);
		Assert.Single(r.Got);
		// The first argument is the key state; the second is the extra arguments given to
		// MouseProcess, as an array.
		Assert.Equal(state, r.Got[0][0]);
		Assert.Equal(new object[] { "arg" }, r.Got[0][1]);
	}

	[Fact]
	public void TouchReachesOnlyCollidersUnderIt()
	{
		Cam();
		Receiver a = Touchable(0), b = Touchable(2), off = Touchable(0, false), a2 = Touchable(0);
		UserInput.MouseProcess("OnTouch");
		// Screen x 924 lands on the quad at x 2 and misses the three at 0. x 540 hits the two
		// collider quads at 0 but neither the one without a collider nor b.
		Press(TouchPhase.Began, 924);
		Assert.Empty(a.Got);
		Assert.Single(b.Got);
		Press(TouchPhase.Began);
		Assert.Single(a.Got);
		Assert.Single(a2.Got);
		Assert.Single(b.Got);
		Assert.Empty(off.Got);
	}

	static GameObject[] Tree()
	{
		// r has two children: a, active, with a1 below it, and b, inactive, whose child b1 is
		// active in itself. The returned order is r, a, a1, b, b1.
		GameObject root = new GameObject("r"), a = Child(root, "a"), b = Child(root, "b");
		b.SetActive(false);
		return new[] { root, a, Child(a, "a1"), b, Child(b, "b1") };
	}

	[Fact]
	public void ScanThenSetActiveTogglesTheActiveSubtree()
	{
		GameObject[] g = Tree();
		ZukanActiveCrawler crawler = new ZukanActiveCrawler();
		// Scan stops at the inactive b: turning off touches r, a and a1 but not b1, and turning on
		// leaves b inactive.
		crawler.Scan(g[0]);
		crawler.SetActive(false);
		Assert.All(g[..4], o => Assert.False(o.activeSelf));
		Assert.True(g[4].activeSelf);
		crawler.SetActive(true);
		Assert.All(g[..3], o => Assert.True(o.activeSelf));
		Assert.False(g[3].activeSelf);
	}

	[Fact]
	public void ScanFullReachesUnderInactiveParentsAndClearForgets()
	{
		GameObject[] g = Tree();
		ZukanActiveCrawler crawler = new ZukanActiveCrawler();
		// ScanFull also reaches b1 below the inactive b, yet b itself is still not turned on.
		crawler.ScanFull(g[0]);
		crawler.SetActive(false);
		Assert.False(g[4].activeSelf);
		crawler.SetActive(true);
		Assert.True(g[4].activeSelf);
		Assert.False(g[3].activeSelf);
		// After Clear, a Scan of the inactive root records nothing, so SetActive(false) leaves
		// every object active.
		crawler.Clear();
		g[0].SetActive(false);
		crawler.Scan(g[0]);
		g[0].SetActive(true);
		crawler.SetActive(false);
		Assert.All(new[] { g[0], g[1], g[4] }, o => Assert.True(o.activeSelf));
	}

	/// <summary>
	/// A prefab controller with its own ManagerDraw on the same object; the prefab is assigned
	/// last.
	/// </summary>
	static GameObject Control(UnityEngine.Object prefab, out Script_SpriteStudio_ManagerDraw md)
	{
		GameObject go = new GameObject("ctl");
		Script_SpriteStudio_ControlPrefab ctl = go.AddComponent<Script_SpriteStudio_ControlPrefab>();
		md = ctl.InstanceManagerDraw = go.AddComponent<Script_SpriteStudio_ManagerDraw>();
		ctl.PrefabUnderControl = prefab;
		return go;
	}

	[Fact]
	public void ControlPrefabInstantiatesLinkedChild()
	{
		// The instantiated child must point back at the controller object and share the
		// controller's ManagerDraw.
		GameObject go = Control(Resources.Load<GameObject>("Ssae/nextCursor"), out Script_SpriteStudio_ManagerDraw md);
		Frames(1);
		Assert.Equal(1, go.transform.childCount);
		Script_SpriteStudio_Root root = go.transform.GetChild(0).GetComponent<Script_SpriteStudio_Root>();
		Assert.Same(go, root.InstanceGameObjectControl);
		Assert.Same(md, root.InstanceManagerDraw);
	}

	[Fact]
	public void ControlPrefabKeepsChildManagerDrawAndSkipsMissingPrefab()
	{
		GameObject prefab = new GameObject("pf");
		Script_SpriteStudio_ManagerDraw own = new GameObject("md").AddComponent<Script_SpriteStudio_ManagerDraw>();
		prefab.AddComponent<Script_SpriteStudio_Root>().InstanceManagerDraw = own;
		// There are three controllers. The first gets a prefab whose root already has a
		// ManagerDraw, which must be kept. The second has no prefab and must make no child. The
		// third has a plain object with no root component, which is still instantiated.
		GameObject go = Control(prefab, out _), none = Control(null, out _), plain = Control(new GameObject("x"), out _);
		Frames(1);
		Script_SpriteStudio_Root root = go.transform.GetChild(0).GetComponent<Script_SpriteStudio_Root>();
		Assert.Same(own, root.InstanceManagerDraw);
		Assert.Same(go, root.InstanceGameObjectControl);
		Assert.Equal(0, none.transform.childCount);
		Assert.Equal(1, plain.transform.childCount);
	}
}
