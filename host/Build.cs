// The host's scene-building helpers: what the Unity editor's scene and prefab files hold for this
// game, made in code. Art and sounds are blank placeholders.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	/// <summary>
	/// One 1×1 texture makes a single sprite with its pivot at the corner, and every icon, flag or
	/// zoom field that needs some sprite points at this same instance.
	/// </summary>
	public static readonly Sprite BlankSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
	/// <summary>
	/// Looked up by shader name once. Prefabs and Scenes assign it as is, or clone it with new
	/// Material(BlankMaterial) where each soldier needs its own copies.
	/// </summary>
	public static readonly Material BlankMaterial = new Material(Shader.Find("Standard"));

	public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default)
	{
		GameObject go = new GameObject(name);
		// SetParent with worldPositionStays false, so the localPosition set next is relative to
		// the parent. With no parent, localPosition is the world position.
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// The same as the plain overload, then tag and layer are set. Callers pass GameManager's tags
	/// and layers, "Untagged", or layer 2 for Ignore Raycast.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, string tag, int layer)
	{
		GameObject go = Obj(name, parent, localPosition);
		go.tag = tag;
		go.layer = layer;
		return go;
	}

	public static GameObject Ui(string name, Transform parent, bool active = true)
	{
		// The RectTransform is requested at construction, so the object is a UI element from the
		// start. With active false it and all its children stay hidden until something calls
		// SetActive(true).
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static Text Label(Transform parent, string name, string text = "")
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Button Button(Transform parent, string label, UnityAction onClick = null)
	{
		// The button object is named label + " Button" and carries a child Text named "Text" that
		// shows the label. HostConsole's click command finds buttons by that child text, ignoring
		// case.
		GameObject go = Ui(label + " Button", parent);
		Button b = go.AddComponent<Button>();
		go.AddComponent<Image>();
		Label(go.transform, "Text", label);
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	public static AudioClip Clip(string name, float seconds = 1f)
	{
		// A silent mono clip at 1000 samples a second, so its length in samples is seconds × 1000,
		// with a floor of one sample. For example, 0.2 s gives 200 samples, 2.5 s gives 2500, and
		// 0 s gives 1.
		return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 1000)), 1, 1000, false);
	}

	public static AudioClip[] Clips(string name, int count = 1)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Clip(name + i);
		return clips;
	}

	public static T Box<T>(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default) where T : Collider
	{
		T c = go.AddComponent<T>();
		// The size vector means something different for each collider kind. A box uses all three
		// components. A sphere takes x as its radius. A capsule takes x as its radius and y as its
		// height, and direction 1 stands it along Y; callers may change it afterwards, as the
		// gun's collision capsule does.
		if (c is BoxCollider box) { box.size = size; box.center = center; }
		if (c is SphereCollider sphere) { sphere.radius = size.x; sphere.center = center; }
		if (c is CapsuleCollider capsule) { capsule.radius = size.x; capsule.height = size.y; capsule.center = center; capsule.direction = 1; }
		c.isTrigger = trigger;
		return c;
	}

	public static Rigidbody Body(GameObject go, float mass = 1f, bool kinematic = false, bool gravity = true)
	{
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.mass = mass;
		rb.isKinematic = kinematic;
		rb.useGravity = gravity;
		// Rotation is frozen on every body made here, so physics only moves it and never tips it
		// over. A caller that wants a body to spin must clear the constraints itself.
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		return rb;
	}

	/// <summary>
	/// What Unity's serializer gives every component of a scene or prefab: no null string, array,
	/// list, [Serializable] object or UnityEvent in a serialized field. With ui set, the component's
	/// remaining null UI and GameObject fields also get fresh child objects (inactive GameObjects,
	/// active UI elements), as a plain scene would hold them.
	/// </summary>
	public static void Fill(Component c, bool ui = false)
	{
		// Walks from the runtime type up through its base classes and stops at the first type that
		// lives in the engine's own assembly. Fields declared by MonoBehaviour and the engine
		// types above it are never touched, while game base classes are. DeclaredOnly visits each
		// level's fields just once.
		for (Type type = c.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skips private fields without [SerializeField], fields marked [NonSerialized],
				// and fields that already hold a value. Values the builders assigned survive, and
				// calling Fill a second time changes nothing.
				if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.GetValue(c) != null)
					continue;
				object value = Default(f.FieldType);
				// A UI child is made only when Default has no value, so a null Text field gets a
				// child Text, while a null string gets string.Empty instead.
				if (value == null && ui)
					value = UiChild(c.transform, f.Name, f.FieldType);
				if (value != null)
					f.SetValue(c, value);
			}
		}
	}

	public static void FillAll(GameObject root, bool ui = false)
	{
		// The true argument includes inactive descendants, so components on hidden panels and
		// windows are filled too. Only MonoBehaviours are visited; engine components such as
		// colliders are left as they are.
		foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
			Fill(m, ui);
	}

	static object Default(Type t)
	{
		if (t == typeof(string))
			return string.Empty;
		if (t.IsArray)
			return Array.CreateInstance(t.GetElementType(), 0);
		// UnityEvents and concrete list types such as List<T> are created empty. Abstract IList
		// types are skipped because they cannot be constructed.
		if (typeof(UnityEventBase).IsAssignableFrom(t) || (typeof(IList).IsAssignableFrom(t) && !t.IsAbstract))
			return Activator.CreateInstance(t);
		// A plain [Serializable] class with a parameterless constructor gets a fresh instance.
		// UnityEngine.Object references and delegates fall through to null, and the field stays
		// null.
		if (t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
			return Activator.CreateInstance(t);
		return null;
	}

	static object UiChild(Transform parent, string name, Type t)
	{
		if (t == typeof(GameObject))
			return Ui(name, parent, false);
		if (t == typeof(Transform) || t == typeof(RectTransform))
			return Ui(name, parent).transform;
		// Graphics, Selectables, InputFields and CanvasGroups get a child element named after the
		// field, carrying that component. A Button field also gets a "Text" label holding the
		// field name, so the click command can press it by that name. Any other type returns null.
		if (typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) || t == typeof(InputField) || t == typeof(CanvasGroup))
		{
			GameObject go = Ui(name, parent);
			if (t == typeof(Button))
				Label(go.transform, "Text", name);
			return go.AddComponent(t);
		}
		return null;
	}
}
