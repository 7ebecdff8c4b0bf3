/*
 * Sets visible to true before base setup, so the quad starts shown unless no texture is found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimplePolygon2 : SimplePolygon {
	protected override void onAwake() {
		visible = true;
		base.onAwake();
	}

}
