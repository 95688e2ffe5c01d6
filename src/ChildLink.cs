/*
 * Serializable links from a stored child path to an object under a root Transform. Init resolves
 * the path with Transform.Find and caches either the child GameObject or its component of type T,
 * which value then returns. Before Init, or when the path finds nothing, value keeps its previous
 * content, which is null at first.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ChildLink {
	[SerializeField]
	private string m_childPath = string.Empty;

	public ChildLink(string childPath) {
		m_childPath = childPath;
	}

	protected string childPath { get {
		return m_childPath;
	} }
}

public abstract class ChildGenericLink<T> : ChildLink where T : Component {
	private T m_value;

	public ChildGenericLink(string childPath) : base(childPath) {
	}

	public T value { get {
		return m_value;
	}}

	public void Init(Transform root) {
		Transform child = root.Find(childPath);
		if (child != null) {
			// The non-generic GetComponent with an as cast yields null when the child lacks the
			// component.
			m_value = child.GetComponent(typeof(T)) as T;
		}
	}
}

[System.Serializable]
public class ChildObjLink : ChildLink {
	private GameObject m_value;

	public ChildObjLink() : base(string.Empty) {
	}

	public ChildObjLink(string childPath) : base(childPath) {
	}

	public GameObject value { get {
		return m_value;
	}}

	public void Init(Transform root) {
		Transform child = root.Find(childPath);
		if (child != null) {
			m_value = child.gameObject;
		}
	}
}

[System.Serializable]
public class ChildImageLink : ChildGenericLink<Image> {
	public ChildImageLink() : base(string.Empty) {
	}

	public ChildImageLink(string childPath) : base(childPath) {
	}
}

[System.Serializable]
public class ChildTextLink : ChildGenericLink<Text> {
	public ChildTextLink() : base(string.Empty) {
	}

	public ChildTextLink(string childPath) : base(childPath) {
	}
}
