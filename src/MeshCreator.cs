using UnityEngine;

public static class MeshCreator {
	/// <summary>
	/// A white quad of 4 vertices (top left, top right, bottom left, bottom right) in 2 triangles.
	/// </summary>
	public static Mesh CreateMesh() {
		var mesh = new Mesh();
		mesh.vertices = new Vector3[4] {
			new Vector3(-0.5f,  0.5f, 0f),
			new Vector3( 0.5f,  0.5f, 0f),
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3( 0.5f, -0.5f, 0f)};
		mesh.uv = new Vector2[4] {
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f)};
		var white = new Color(1f, 1f, 1f, 1f);
		mesh.colors = new Color[4] { white, white, white, white };
		mesh.triangles = new int[6] { 0, 1, 2, 2, 1, 3 };
		mesh.RecalculateBounds();
		return mesh;
	}
}
