// Stand-in for UnityEngine.JsonUtility, over System.Text.Json: public and [SerializeField] fields only, never properties.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Modify } }
        };

        static bool Skip(FieldInfo f) => f.IsNotSerialized || f.IsInitOnly || typeof(Object).IsAssignableFrom(f.FieldType)
            || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType);

        static void Modify(JsonTypeInfo ti)
        {
            // This stub serializes any class, with or without [Serializable], while Unity requires
            // that attribute on nested custom types. Arrays, lists and primitives skip this
            // pruning and serialize at the top level, which Unity's JsonUtility does not support.
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            for (int i = ti.Properties.Count - 1; i >= 0; i--)
                if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || Skip(f)) ti.Properties.RemoveAt(i);
            for (var t = ti.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (!f.IsDefined(typeof(SerializeField), false) || Skip(f)) continue;
                    var fi = f;
                    var p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = o => fi.GetValue(o);
                    p.Set = (o, v) => fi.SetValue(o, v);
                    ti.Properties.Add(p);
                }
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), plain);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, plain);
    }
}
