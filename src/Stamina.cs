/*
 * An integer stamina with a tier Type, kept in a ReactiveProperty so observers see changes. Unity
 * serialization passes through the plain value field by way of the callbacks. Modify clamps a
 * change into range, and CalculateModify turns a change from another tier into an amount for this
 * one.
 */
using System;
using UniRx;
using UnityEngine;

[Serializable]
public class Stamina : ISerializationCallbackReceiver
{
	[SerializeField] private int value;
	public StaminaType Type;

	public Stamina()
	{
		if (ReactiveValue == null)
		{ // needed for json deser
			ReactiveValue = new ReactiveProperty<int>(0);
		}
	}

	public Stamina(Stamina s)
	{
		ReactiveValue = new ReactiveProperty<int>(s.Value);
		Type = s.Type;
	}

	public Stamina(int value, StaminaType type)
	{
		ReactiveValue = new ReactiveProperty<int>(value);
		Type = type;
	}

    public ReactiveProperty<int> ReactiveValue { get; private set; }

    public int Value
	{
		get
		{
			return ReactiveValue.Value;
		}
		set
		{
			if(ReactiveValue == null)
			{ // needed for json deser
				ReactiveValue = new ReactiveProperty<int>(value);
			}
			else
			{
				ReactiveValue.Value = value;
			}
		}
	}
		
	public IObservable<int> OnChanged()
	{
		return ReactiveValue;
	}

	/// <summary>
	/// Clamps between 0 and max. For example, value 8 with max 10 becomes 10 after +5 and 0 after
	/// -20.
	/// </summary>
	public void Modify(int change, Stamina max)
	{
		int newVal = Value + change;
		Value = Mathf.Clamp (newVal, 0, max.Value);
	}

	/// <summary>
	/// A change of the same tier applies in full. If this tier is higher, the change becomes one
	/// step in its sign, and a zero change gives -1. If this tier is lower, the result is the max
	/// value. For example, a Type2 receiving a Type1 change of 4 gets 1.
	/// </summary>
	public int CalculateModify(Stamina change, Stamina max)
	{
		int stam = 0;

		if (Type == change.Type)
		{
			stam = change.Value;
		}
		else if ((int)Type > (int)change.Type)
		{ //inc by one have infinite value, and we need to inc by once(don't inc 2 and more at the time)
			if (change.Value > 0)
			{
				stam = 1;
			}
			else
			{
				stam = -1;
			}
		}
		else if ((int)Type < (int)change.Type)
		{
			stam = max.Value;
		}

		return stam;
	}

	public override string ToString()
	{
		return string.Format("[{0}]({1})", Type, Value);
	}

    /// <summary>
    /// Copies the live value into the serialized field, and the next callback rebuilds the property
    /// from it.
    /// </summary>
    public void OnBeforeSerialize()
    {
        value = ReactiveValue.Value;
    }

    public void OnAfterDeserialize()
    {
        ReactiveValue = new ReactiveProperty<int>(value);
    }
}
