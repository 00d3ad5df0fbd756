/*
 * Plain stand-in for the Unity engine, which can't be had here. It holds only the members that the
 * mod, the example and the other stand-ins call: GameObjects with components and a child tree,
 * cloning with Instantiate (which then calls Start as the engine does), and text-file bundles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject clone = Clone(original as GameObject);
			clone.name = original.name + "(Clone)";
			// As the engine does before the clone's first frame.
			foreach (MonoBehaviour behaviour in clone.transform.GetComponentsInChildren<MonoBehaviour>())
				behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
			return clone as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Instantiate(original);
			(clone as GameObject).transform.position = position;
			(clone as GameObject).transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// Copies each component onto the new GameObject, with every List field a new list (an
		/// empty one where it was null, as the engine's serializer leaves it), then the children.
		/// </summary>
		static GameObject Clone(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			foreach (Component component in original.components.Where(component => !(component is Transform)))
			{
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				foreach (FieldInfo field in clone.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						field.SetValue(clone, Activator.CreateInstance(field.FieldType, field.GetValue(clone) ?? Activator.CreateInstance(field.FieldType)));
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children)
				Clone(child.gameObject).transform.SetParent(copy.transform, false);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Component component = obj as Component;
			if (component != null)
				component.gameObject.components.Remove(component);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() =>
			gameObject.components.OfType<T>().Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parent;
		public Vector3 localPosition, position;
		public Quaternion localRotation, rotation;

		public Transform GetChild(int index) => children[index];

		public int GetChildCount() => children.Count;

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero => new Vector3();

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	/// <summary>Nothing is rendered here, so a rotation holds no value.</summary>
	public struct Quaternion
	{
		public static Quaternion Euler(Vector3 euler) => new Quaternion();
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>Holds the generator itself, which InitState replaces rather than changes.</summary>
		public struct State { internal System.Random random; }

		public static State state { get => new State { random = random }; set => random = value.random; }

		public static void InitState(int seed) => random = new System.Random(seed);

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public class DisallowMultipleComponentAttribute : Attribute
	{
	}

	/// <summary>
	/// A bundle here is a text file: the line UnityFS, then one GameObject asset a non-empty line,
	/// written as name: child, child, ... with each child a GameObject carrying a BoxCollider.
	/// </summary>
	public class AssetBundle : Object
	{
		List<GameObject> assets = new List<GameObject>();

		public static AssetBundle LoadFromFile(string path)
		{
			string[] lines = File.ReadAllLines(path);
			if (lines.Length == 0 || lines[0] != "UnityFS")
				return null;
			AssetBundle bundle = new AssetBundle();
			foreach (string line in lines.Skip(1).Where(line => line.Trim() != ""))
			{
				string[] parts = line.Split(new[] { ':' }, 2);
				GameObject asset = new GameObject(parts[0].Trim());
				foreach (string child in parts[1].Split(','))
					new GameObject(child.Trim()).AddComponent<BoxCollider>().transform.SetParent(asset.transform, false);
				bundle.assets.Add(asset);
			}
			return bundle;
		}

		public T[] LoadAllAssets<T>() where T : Object => assets.OfType<T>().ToArray();
	}
}
