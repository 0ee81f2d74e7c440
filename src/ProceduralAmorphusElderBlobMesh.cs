/*
 * Builds at runtime a 2 by 5 quad that is skinned to two child bones. The bottom vertices follow
 * "Lower" and the top vertices follow "Upper". A looping two-second clip then moves the Lower bone
 * along its local Z from 0 to 3 and back, so the bottom edge sways while the top edge stays still.
 */
using UnityEngine;

public class ProceduralAmorphusElderBlobMesh : MonoBehaviour
{
	void Start()
	{
		gameObject.AddComponent<Animation>();
		gameObject.AddComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = new Mesh();

		
		mesh.vertices = new Vector3[] {
			new Vector3(-1, 0, 0),
			new Vector3(1, 0, 0),
			new Vector3(-1, 5, 0),
			new Vector3(1, 5, 0)
		};
		
		
		mesh.uv = new Vector2[] {
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(0,1),
			new Vector2(1,1)
		};
		
		// Two triangles, (0,1,2) and (1,3,2), cover the quad.
		mesh.triangles = new int[] {
			0, 1, 2,
			1, 3, 2
		};
		
		mesh.RecalculateNormals();
		skinnedMeshRenderer.material = new Material(Shader.Find("Diffuse"));
		
		// Each vertex follows one bone at full weight. Vertices 0 and 1 use bone 0 and vertices 2
		// and 3 use bone 1.
		BoneWeight[] weights = new BoneWeight[4];
		
		weights[0].boneIndex0 = 0;
		weights[0].weight0 = 1;
		
		weights[1].boneIndex0 = 0;
		weights[1].weight0 = 1;
		
		weights[2].boneIndex0 = 1;
		weights[2].weight0 = 1;
		
		weights[3].boneIndex0 = 1;
		weights[3].weight0 = 1;
		
		mesh.boneWeights = weights;

		
		Transform[] bones = new Transform[2];
		Matrix4x4[] bindPoses = new Matrix4x4[2];
		
		bones[0] = new GameObject("Lower").transform;
		bones[0].parent = transform;
		bones[0].localRotation = Quaternion.identity;
		bones[0].localPosition = Vector3.zero;
		// Both bones start with no rotation and sit directly under this transform. That makes
		// Lower's bind pose the identity and Upper's a translation of (0,-5,0).
		bindPoses[0] = bones[0].worldToLocalMatrix * transform.localToWorldMatrix;
		
		bones[1] = new GameObject("Upper").transform;
		bones[1].parent = transform;
		bones[1].localRotation = Quaternion.identity;
		bones[1].localPosition = new Vector3(0, 5, 0);
		bindPoses[1] = bones[1].worldToLocalMatrix * transform.localToWorldMatrix;
		
		mesh.bindposes = bindPoses;
		
		skinnedMeshRenderer.bones = bones;
		
		skinnedMeshRenderer.sharedMesh = mesh;
		
		
	
		AnimationCurve curve = new AnimationCurve();
		
		curve.keys = new Keyframe[] {
			new Keyframe(0f, 0f, 0f, 0f),
			new Keyframe(1f, 3f, 0f, 0f),
			new Keyframe(2f, 0f, 0f, 0f)
		};
		
		AnimationClip clip = new AnimationClip();
		
		// The curve path "Lower" is relative to this GameObject and matches the name of the child
		// bone created above.
		clip.SetCurve("Lower", typeof(Transform), "m_LocalPosition.z", curve);
		
		animation.AddClip(clip, "test");
		animation.wrapMode = WrapMode.Loop;
		animation.Play("test");
		
		

		
	}

}
