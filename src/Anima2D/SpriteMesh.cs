/*
 * Asset that stores references to a Sprite and a Mesh and exposes both read-only. It also keeps a
 * constant and a stored integer that both record an API version. FormerlySerializedAs lets assets
 * saved under the field name "sprite" load into m_Sprite.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Anima2D
{
	//////////////////////////////////////////
	// SpriteMesh
	//////////////////////////////////////////
	public class SpriteMesh : ScriptableObject
	{
		public const int api_version = 4;

		[SerializeField] [HideInInspector]
		int m_ApiVersion;

		[SerializeField]
		[FormerlySerializedAs("sprite")]
		Sprite m_Sprite;

		[SerializeField]
		Mesh m_SharedMesh;

		//////////////////////////////////////////
		// Getters && Setters
		//////////////////////////////////////////
		public Sprite sprite
		{
			get { return m_Sprite; }
		}

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
		}
	}
}
