// Stand-in for the Standard Assets image effect base: a camera script with a material made from its
// shader.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected Material material
	{
		get { return m_Material ?? (m_Material = new Material(shader)); }
	}
}
