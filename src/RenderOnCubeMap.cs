/*
 * Renders the surroundings at this object's position into a 64×64 cubemap every frame, using a
 * hidden camera that leaves out the Players layer; Awake builds the texture and camera, and
 * OnDestroy releases and destroys them.
 */
using System;
using UnityEngine;

public class RenderOnCubeMap : MonoBehaviour
{
	[NonSerialized]
	public RenderTexture rtCube;

	protected Camera cubeCam;

	void Awake()
	{
		rtCube = new RenderTexture(64,64,16);
		rtCube.Release();
		rtCube.isCubemap = true;
		rtCube.useMipMap = false;
		rtCube.generateMips = false;
		rtCube.filterMode = FilterMode.Bilinear;
		rtCube.Create();
		cubeCam = new GameObject("__cubeCam", typeof(Camera)).GetComponent<Camera>();
		cubeCam.nearClipPlane = 0.1f;
		cubeCam.farClipPlane = 100f;
		cubeCam.cullingMask = ~(1 << LayerMask.NameToLayer("Players"));
		cubeCam.clearFlags = CameraClearFlags.SolidColor;
		cubeCam.backgroundColor = UnityEngine.Color.black;
		cubeCam.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		rtCube.Release();
		Destroy(cubeCam.gameObject);
	}

	void LateUpdate()
	{
		cubeCam.transform.position = transform.position;
		cubeCam.transform.rotation = Quaternion.identity;
		// 0x3f has six bits set, one per cube face, so every face is redrawn each frame.
		cubeCam.RenderToCubemap(rtCube, 0x3f);
	}
}
