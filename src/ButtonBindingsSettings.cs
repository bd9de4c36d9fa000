/*
 * A Unity settings asset that holds a list of button bindings and lets callers look one up by enum
 * value or by name. Each binding pairs a name with an axis name and a sprite, and only those three
 * are serialized. After Unity loads the asset, every entry is rebuilt with its enum value parsed
 * from its stored name, which is what makes lookup by enum work at runtime. Names that don't parse
 * get the Unused value.
 */
using CustomAttributes;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ButtonBindingsSettings", menuName = "Settings/ButtonBindingsSettings")]
public class ButtonBindingsSettings : ScriptableObject, ISerializationCallbackReceiver
{
	[System.Serializable]
	public class BindingInfo
	{
		[SerializeField, EnumAsString(typeof(ButtonBindingsType))]
		protected string bindingName;
		[SerializeField]
		protected string axisName;
		[SerializeField]
		protected Sprite sprite;

		/// <summary>
		/// This field is not serialized, so it is empty after load until OnAfterDeserialize parses
		/// it from bindingName.
		/// </summary>
		protected ButtonBindingsType bindingType;
		public ButtonBindingsType BindingsType => bindingType;
		public string BindingName => bindingName;
		public string AxisName => axisName;
		public Sprite Sprite => sprite;

        public BindingInfo(ButtonBindingsType bindingType, string bindingName, string axisName, Sprite sprite)
        {
            this.bindingType = bindingType;
            this.bindingName = bindingName;
            this.axisName = axisName;
            this.sprite = sprite;
        }
    }

    [SerializeField, Expand(false, false, "bindingName", "axisName", "sprite")]
    private List<BindingInfo> bindings = new List<BindingInfo>();

    /// <summary>
    /// Returns the first binding whose parsed type matches, or null. Every entry whose name failed
    /// to parse shares Unused, so Get(Unused) returns only the first of them.
    /// </summary>
    public BindingInfo Get(ButtonBindingsType type)
    {
        BindingInfo binding = bindings.Find(x => x.BindingsType == type);
        if (binding != null)
        {
            return binding;
        }

        return null;
    }

    /// <summary>
    /// Matches the stored name by exact, case-sensitive string equality, and returns null when none
    /// matches.
    /// </summary>
    public BindingInfo Get(string name)
    {
        BindingInfo binding = bindings.Find(x => x.BindingName == name);
        if (binding != null)
        {
            return binding;
        }

        return null;
    }

    /// <summary>
    /// Replaces each list entry with a new BindingInfo that carries the parsed type. Enum.Parse is
    /// case-sensitive here. Any exception, for a null or unknown name for instance, makes that
    /// entry Unused instead of aborting the load.
    /// </summary>
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        for (int i = 0; i < bindings.Count; ++i)
        {
            try
            {
                ButtonBindingsType bindingsType = (ButtonBindingsType)System.Enum.Parse(typeof(ButtonBindingsType), bindings[i].BindingName);
                bindings[i] = new BindingInfo(bindingsType, bindings[i].BindingName, bindings[i].AxisName, bindings[i].Sprite);
            }
            catch (System.Exception)
            {
                bindings[i] = new BindingInfo(ButtonBindingsType.Unused, bindings[i].BindingName, bindings[i].AxisName, bindings[i].Sprite);
            }
        }
    }


    /// <summary>
    /// Nothing needs preparing before save, because bindingType is always rebuilt from bindingName
    /// rather than stored.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    { }
}
