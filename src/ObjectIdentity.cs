/*
 * Tags a GameObject with a category taken from the nested class tree under Default. Each Identity
 * stores the chosen class as an assembly-qualified name, resolves it back to a Type after Unity
 * deserializes it, and rebuilds a parent chain from the class hierarchy. Awake then copies the
 * resolved Type into the component's public type field. Identities compare equal by their Type's
 * hash, so they can serve as dictionary keys.
 */
using UnityEngine;
using System;

public class ObjectIdentity : MonoBehaviour
{
    public const string strClassPrefix = "ObjectIdentity+";
    public const string strClassSplitter = "+";

    [Serializable]
    public class Identity : ISerializationCallbackReceiver
    {
        public static readonly Identity Default;

        [SerializeField]
        private string strAssemblyQualifiedName = string.Empty;
        [SerializeField]
        private string strDisplayName = string.Empty;

        public Type type { get; private set; }
        public Identity parent { get; private set; }

        static Identity()
        {
            Default = new Identity();
        }

        public Identity()
        {
            type = typeof(Default);
        }

        public Identity(Type predefined)
        {
            type = predefined;
        }

        public void OnBeforeSerialize()
        {
            // An Identity never given a class name serializes as Default, so deserialization has a
            // name to resolve.
            if (string.IsNullOrEmpty(strAssemblyQualifiedName))
            {
                strAssemblyQualifiedName = typeof(Default).AssemblyQualifiedName;
                strDisplayName = formatFullName(typeof(Default).FullName);
            }
        }

        // [serialized] string strAssemblyQualifiedName -> [deserialized] Type type
        public void OnAfterDeserialize()
        {
            // Type.GetType returns null for a name that no longer resolves; the display name is
            // then cleared and parent stays unset.
            type = Type.GetType(strAssemblyQualifiedName);

            if (type != null) // type == null -- testing in editor
            {
                strDisplayName = formatFullName(type.FullName);
                
                // manual-applied inheritance
                if (type.BaseType == typeof(Default) || (type.BaseType != typeof(Default) && type.IsSubclassOf(typeof(Default))))
                {
                    // The new parent starts as Default and is overwritten by the recursive call
                    // below.
                    parent = new Identity();
                    parent.strAssemblyQualifiedName = type.BaseType.AssemblyQualifiedName;
                    parent.OnAfterDeserialize();
                }
            }
            else
            {
                strDisplayName = string.Empty;
            }
        }

        public override int GetHashCode() // for extension dict
        {
            return type.GetHashCode();
        }

        public override bool Equals(object obj) // for extension dict
        {
            // Equality rests on matching Type hash codes, consistent with GetHashCode above.
            return obj is Identity && ((Identity)obj).GetHashCode() == GetHashCode();
        }
    }

    // identity database

    public class Default { }

    public class Ground : Default
    {
        public class Concrete : Ground {}

        public class Metal : Ground {}

        public class Grass : Ground {}

        public class Dirt : Ground {}

        public class Sand : Ground {}

        public class Snow : Ground {}

        public class Wood : Ground {}

        public class Water : Ground {}
    }

    public class Enemy : Default
    {
        public class Melee : Enemy { }

        public class Range : Enemy { }

        public class Giant : Enemy { }

        public class Sleeper : Enemy { }
    }

    public class Boss : Default
    {
        public class Dragon : Boss { }

        public class Flower : Boss { }

        public class Lizard : Boss { }

        public class Spider : Boss { }

        public class Fo : Boss { }

        public class Double : Boss { }

        public class Warrior : Boss { }

        public class Dark : Boss { }
    }

    public class Item : Default
    {
        public class Core : Item { }

        public class Bullet : Item { }
    }

    // non-static properties

    public Type type;
    public Identity identity = new Identity();

    void Awake()
    {
        // A null identity falls back to Default.
        if (identity == null)
        {
            type = typeof(Default);
        }
        else type = identity.type;
    }

    /// <summary>
    /// For example, ObjectIdentity+Boss+Dragon with the default splitter gives Boss/Dragon; a name
    /// without the prefix only has its plus signs replaced.
    /// </summary>
    public static string formatFullName(string fullName, string splitter = "/") // for internal
    {
        return fullName.Replace(strClassPrefix, string.Empty).Replace(strClassSplitter, splitter);
    }
}
