// Stand-in for PlayMaker's FSM variables: named values an FSM holds (FsmFloat, FsmBool, ...), looked up by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color, Rect, Material, Texture, Quaternion, Object, Array, Enum }

    [Serializable]
    public abstract class NamedVariable
    {
        public string Name;
        public string Tooltip = "";
        bool? showInInspector;
        // Unless set, a variable shows in the Inspector except when its name starts with "_" (the game's way of hiding one).
        public bool ShowInInspector { get => showInInspector ?? !(Name ?? "").StartsWith("_"); set => showInInspector = value; }
        public bool UseVariable;
        protected NamedVariable() { }
        protected NamedVariable(string name) { Name = name; UseVariable = !string.IsNullOrEmpty(name); }
        public bool IsNone => UseVariable && string.IsNullOrEmpty(Name);
        public abstract VariableType VariableType { get; }
        public abstract object RawValue { get; set; }
        public override string ToString() => RawValue?.ToString() ?? "None";
    }

    [Serializable]
    public abstract class FsmVar<T> : NamedVariable
    {
        public T Value;
        protected FsmVar() { }
        protected FsmVar(string name) : base(name) { }
        public override object RawValue { get => Value; set => Value = (T)value; }
    }

    [Serializable] public class FsmFloat : FsmVar<float>
    {
        public FsmFloat() { } public FsmFloat(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Float;
        public static implicit operator FsmFloat(float v) => new FsmFloat { Value = v };
    }
    [Serializable] public class FsmInt : FsmVar<int>
    {
        public FsmInt() { } public FsmInt(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Int;
        public static implicit operator FsmInt(int v) => new FsmInt { Value = v };
    }
    [Serializable] public class FsmBool : FsmVar<bool>
    {
        public FsmBool() { } public FsmBool(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Bool;
        public static implicit operator FsmBool(bool v) => new FsmBool { Value = v };
    }
    [Serializable] public class FsmString : FsmVar<string>
    {
        public FsmString() { Value = ""; } public FsmString(string name) : base(name) { Value = ""; }
        public override VariableType VariableType => VariableType.String;
        public static implicit operator FsmString(string v) => new FsmString { Value = v };
        public static bool IsNullOrEmpty(FsmString s) => s == null || s.IsNone || string.IsNullOrEmpty(s.Value);
    }
    [Serializable] public class FsmVector2 : FsmVar<Vector2>
    {
        public FsmVector2() { } public FsmVector2(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Vector2;
        public static implicit operator FsmVector2(Vector2 v) => new FsmVector2 { Value = v };
    }
    [Serializable] public class FsmVector3 : FsmVar<Vector3>
    {
        public FsmVector3() { } public FsmVector3(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Vector3;
        public static implicit operator FsmVector3(Vector3 v) => new FsmVector3 { Value = v };
    }
    [Serializable] public class FsmQuaternion : FsmVar<Quaternion>
    {
        public FsmQuaternion() { Value = Quaternion.identity; } public FsmQuaternion(string name) : base(name) { Value = Quaternion.identity; }
        public override VariableType VariableType => VariableType.Quaternion;
        public static implicit operator FsmQuaternion(Quaternion v) => new FsmQuaternion { Value = v };
    }
    [Serializable] public class FsmColor : FsmVar<Color>
    {
        public FsmColor() { } public FsmColor(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Color;
        public static implicit operator FsmColor(Color v) => new FsmColor { Value = v };
    }
    [Serializable] public class FsmGameObject : FsmVar<GameObject>
    {
        public FsmGameObject() { } public FsmGameObject(string name) : base(name) { }
        public override VariableType VariableType => VariableType.GameObject;
        public static implicit operator FsmGameObject(GameObject v) => new FsmGameObject { Value = v };
    }
    [Serializable] public class FsmObject : FsmVar<UnityEngine.Object>
    {
        public Type ObjectType = typeof(UnityEngine.Object);
        public FsmObject() { } public FsmObject(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Object;
        public static implicit operator FsmObject(UnityEngine.Object v) => new FsmObject { Value = v };
    }
    [Serializable] public class FsmEnum : NamedVariable
    {
        Type enumType = typeof(None);
        Enum value = None.None;
        public enum None { None }
        public FsmEnum() { } public FsmEnum(string name) : base(name) { }
        public FsmEnum(string name, Type enumType, int intValue) : base(name) { EnumType = enumType; IntValue = intValue; }
        public override VariableType VariableType => VariableType.Enum;
        public Type EnumType
        {
            get => enumType;
            set { if (value == enumType) return; enumType = value ?? typeof(None); this.value = (Enum)Enum.ToObject(enumType, 0); }
        }
        public Enum Value { get => value; set { if (value != null) { enumType = value.GetType(); this.value = value; } } }
        public int IntValue { get => Convert.ToInt32(value); set => this.value = (Enum)Enum.ToObject(enumType, value); }
        public override object RawValue { get => value; set => Value = (Enum)value; }
    }
    [Serializable] public class FsmArray : NamedVariable
    {
        public VariableType ElementType = VariableType.Object;
        public object[] Values = new object[0];
        public FsmArray() { } public FsmArray(string name) : base(name) { }
        public override VariableType VariableType => VariableType.Array;
        public override object RawValue { get => Values; set => Values = (object[])value; }
        public int Length => Values.Length;
        public UnityEngine.Object[] objectReferences => Values.Select(v => v as UnityEngine.Object).ToArray();
        public object Get(int index) => Values[index];
        public void Set(int index, object value) => Values[index] = value;
        public void Resize(int newLength) => Array.Resize(ref Values, newLength);
        public override string ToString() => "[" + string.Join(", ", Values) + "]";
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject = new FsmGameObject();
        public FsmOwnerDefault() { }
        public FsmOwnerDefault(GameObject go) { OwnerOption = OwnerDefaultOption.SpecifyGameObject; GameObject.Value = go; }
    }

    /// A variable of any type that an action reads or fills, as Call Method's parameters and its result.
    [Serializable]
    public class FsmVar
    {
        public NamedVariable NamedVar;
        public FsmVar() { }
        public FsmVar(NamedVariable variable) { NamedVar = variable; }
        public bool IsNone => NamedVar == null || NamedVar.IsNone;
        public object GetValue() => NamedVar?.RawValue;
        public void SetValue(object value) { if (!IsNone) NamedVar.RawValue = value; }
    }

    /// The variables of one FSM (or the globals), found by name and type.
    [Serializable]
    public class FsmVariables
    {
        public List<NamedVariable> Variables = new List<NamedVariable>();

        public static FsmVariables GlobalVariables => PlayMakerGlobals.Instance.Variables;

        public T AddVariable<T>(T variable) where T : NamedVariable
        {
            variable.UseVariable = true;
            Variables.RemoveAll(v => v.Name == variable.Name && v.GetType() == variable.GetType());
            Variables.Add(variable);
            return variable;
        }
        public NamedVariable[] GetAllNamedVariables() => Variables.ToArray();
        public NamedVariable[] GetNamedVariables(VariableType type) => Variables.Where(v => v.VariableType == type).ToArray();
        public NamedVariable GetVariable(string name) => Variables.FirstOrDefault(v => v.Name == name);
        public bool Contains(string name) => GetVariable(name) != null;

        T Find<T>(string name) where T : NamedVariable => Variables.OfType<T>().FirstOrDefault(v => v.Name == name);
        // As PlayMaker: Get... gives a fresh unattached variable when none has the name, Find... gives null.
        T Get<T>(string name) where T : NamedVariable, new() => Find<T>(name) ?? new T { Name = name };

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmVector2 GetFsmVector2(string name) => Get<FsmVector2>(name);
        public FsmVector3 GetFsmVector3(string name) => Get<FsmVector3>(name);
        public FsmQuaternion GetFsmQuaternion(string name) => Get<FsmQuaternion>(name);
        public FsmColor GetFsmColor(string name) => Get<FsmColor>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);
        public FsmObject GetFsmObject(string name) => Get<FsmObject>(name);
        public FsmEnum GetFsmEnum(string name) => Get<FsmEnum>(name);
        public FsmArray GetFsmArray(string name) => Get<FsmArray>(name);
        public FsmFloat FindFsmFloat(string name) => Find<FsmFloat>(name);
        public FsmInt FindFsmInt(string name) => Find<FsmInt>(name);
        public FsmBool FindFsmBool(string name) => Find<FsmBool>(name);
        public FsmString FindFsmString(string name) => Find<FsmString>(name);
        public FsmVector3 FindFsmVector3(string name) => Find<FsmVector3>(name);
        public FsmGameObject FindFsmGameObject(string name) => Find<FsmGameObject>(name);
        public FsmArray FindFsmArray(string name) => Find<FsmArray>(name);
    }
}
