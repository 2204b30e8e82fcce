// Stand-in for the Unity engine's UnityEngine.Object: names, destruction at the end of the frame,
// and Instantiate, which clones a GameObject's subtree as the engine does.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        string m_Name = string.Empty;
        [NonSerialized]
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_Destroyed;
            bool bNull = (object)b == null || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                EngineLoop.QueueDestroy(obj);
            }
        }

        /// <summary>
        /// Clones a GameObject with its whole subtree, or the GameObject of a component, copying every
        /// serialized field; references to objects inside the original subtree point at their clones.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;

            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            clone.SetActive(source.activeSelf);
            return component != null ? map[component] : clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            // The root stays inactive while it is built, so no message runs before the fields are copied.
            clone.m_ActiveSelf = parent != null && source.activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component c in source.m_Components)
            {
                Component copy = c is Transform ? (c is RectTransform ? clone.AddComponent<RectTransform>() : clone.transform) : clone.AddComponent(c.GetType());
                map[c] = copy;
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value != null && !IsCopied(value.GetType()))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(value, map));
                }
            }
        }

        /// <summary>
        /// What the engine's serializer keeps: values, strings, objects, arrays, lists and
        /// [Serializable] classes. Other class fields keep the clone's own initial value.
        /// </summary>
        static bool IsCopied(Type type)
        {
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                || ((type.Attributes & TypeAttributes.Serializable) != 0 && !type.FullName.StartsWith("System."));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, value.GetType(), map);
            return result;
        }
    }
}
