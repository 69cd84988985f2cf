/*
 * Merges several meshes into one skinned mesh on this object, with each source mesh driven by its
 * own transform as a bone. Regist first takes the filters from comps if none were assigned. It
 * then sums the array sizes, copies every vertex, normal, uv and triangle into combined arrays,
 * and gives each source one bone with weight 1. Finally it adds a SkinnedMeshRenderer to this
 * object and points it at the new mesh and those bones.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour {
	
	public MeshFilter[] meshFilters;
	public Material material;

	public MeshMerger()
	{

	}

	public void Regist(Component[] comps)
	{
		// The comps are used only when the inspector array is empty; each element must be a
		// MeshFilter, or the cast fails.
		if (meshFilters.Length == 0) 
		{
			meshFilters = new MeshFilter[comps.Length];

			int i = 0;
			foreach(Component com in comps)
			{
				meshFilters[i++] = (MeshFilter)com;
			}
		}

		int countVertices=0;
		int countNormals=0;
		int countTriangles=0;
		int countUv=0;
		foreach (MeshFilter filter in meshFilters)
		{
			countVertices+=filter.mesh.vertices.Length;
			countNormals+=filter.mesh.normals.Length;
			countTriangles+=filter.mesh.triangles.Length;
			countUv+=filter.mesh.uv.Length;
			
			// With no material assigned, the first filter's renderer material is taken for the
			// whole merged mesh.
			if(material==null)
			{
				material=filter.gameObject.GetComponent<Renderer>().material;
			}
		}
		
		Vector3[] vertices=new Vector3[countVertices];
		Vector3[] normals=new Vector3[countNormals];
		// There is one bone and one bind pose per source filter, indexed in the same order as
		// meshFilters.
		Transform[] bones=new Transform[meshFilters.Length];
		Matrix4x4[] bindPoses= new Matrix4x4[meshFilters.Length];
		BoneWeight[] weights=new BoneWeight[countVertices];
		int[] triangles = new int[countTriangles];
		Vector2[] uv=new Vector2[countUv];
		
		int vertex_offset=0;
		int normal_offset=0;
		int triangle_index=0;
		int uv_index=0;
		int bone_index=0;
		foreach (MeshFilter filter in meshFilters)
		{
			// Triangle indices are shifted by the vertices already copied, so they point into the
			// merged array: with two 4-vertex meshes, index 2 of the second becomes 6.
			foreach(int tri in filter.mesh.triangles)
			{
				triangles[triangle_index++]=tri+vertex_offset;
			}
			
			bones[bone_index]=filter.transform;
			// With an identity bind pose, each vertex stays in its source's local space and is
			// placed by that source transform's matrix.
			bindPoses[bone_index]=Matrix4x4.identity;
			foreach(Vector3 vertex in filter.mesh.vertices)
			{
				// Each vertex is bound fully, with weight 1, to the single bone of the filter it
				// came from.
				weights[vertex_offset].weight0=1f;
				weights[vertex_offset].boneIndex0=bone_index;
				vertices[vertex_offset++]=vertex;
			}
			foreach(Vector3 normal in filter.mesh.normals)
			{
				normals[normal_offset++]=normal;
			}
			foreach(Vector2 coord in filter.mesh.uv)
			{
				uv[uv_index++]=coord;
			}
			
			bone_index++;
		}
		
		Mesh mesh=new Mesh();
		mesh.name=this.gameObject.name;
		mesh.vertices=vertices;
		mesh.normals=normals;
		mesh.boneWeights=weights;
		mesh.uv=uv;
		mesh.triangles=triangles;
		mesh.bindposes=bindPoses;
		
		// The bones are the source transforms, so moving any source object also moves its part of
		// the merged mesh.
		SkinnedMeshRenderer skin = this.gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		skin.sharedMesh=mesh;
		skin.bones=bones;
		
		this.GetComponent<Renderer>().material=material;
	}
}
