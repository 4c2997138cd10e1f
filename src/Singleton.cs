using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the live one in the scene (it carries inspector data), or a new
/// one on its own object when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance
	{
		get
		{
			// A destroyed component compares equal to null, so a stale one is looked up again.
			if (m_instance == null)
			{
				m_instance = Object.FindObjectOfType<T>();
				if (m_instance == null)
				{
					m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return m_instance;
		}
	}
}
