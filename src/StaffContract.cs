/*
 * A serializable record of one staff hire, stored in the saved staff state, with value equality
 * over its fields.
 */
using System;
using System.Collections.Generic;
using UniRx;

[Serializable]
public class StaffContract
{
    // Staff name
    public string Name;

    // Staff type
    public StaffType StaffType;

    // Staff sex
    public CustomerSex Sex;

    // Cost of hiring
    public int Value;

    // How long to hire them for
    public ContractLength ContractLength;

    // How long remaining
    public ReactiveProperty<double> TimeLeft;

    // Cost of hiring (includes discounts)
    public int Cost;

    // Star level
    public int StarLevel;

    // Extension prices
    public Dictionary<ContractLength, int> ExtensionCosts;

    public CharacterVisualData CharacterVisualData;

    /// <summary>
    /// Two contracts are equal when name, type, sex, value, length, cost and star level match.
    /// TimeLeft and ExtensionCosts are compared only when both sides have them, so a null on either
    /// side skips that check.
    /// </summary>
    public override bool Equals(object obj)
    {
        var contract = obj as StaffContract;
        if (contract == null)
        {
            return false;
        }
        if(TimeLeft != null && contract.TimeLeft != null && TimeLeft.Value != contract.TimeLeft.Value)
        {
            return false;
        }

        // Compare Dictionaries
        if(ExtensionCosts != null && contract.ExtensionCosts != null)
        {
            foreach (var tuple in ExtensionCosts)
            {
                // Costs are ints, so this check fails on any difference of one or more. Only keys
                // present on this side are checked.
                if(!contract.ExtensionCosts.ContainsKey(tuple.Key) ||
                    Math.Abs(tuple.Value - contract.ExtensionCosts[tuple.Key]) >= 1e-05f)
                {
                    return false;
                }
            }
        }

        return Name == contract.Name
            && StaffType == contract.StaffType
            && Sex == contract.Sex
            && Value == contract.Value
            && ContractLength == contract.ContractLength
            && Cost == contract.Cost
            && StarLevel == contract.StarLevel;
    }

    /// <summary>
    /// Sums the hashes of name, type, sex, length, cost and star level. These are a subset of what
    /// Equals compares, so equal contracts always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return Name.GetHashCode()
            + StaffType.GetHashCode()
            + Sex.GetHashCode()
            + ContractLength.GetHashCode()
            + Cost.GetHashCode()
            + StarLevel.GetHashCode();
    }
}
