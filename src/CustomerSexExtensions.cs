/*
 * Returns Female for Male and Male for any other value.
 */
using UnityEngine;

public static class CustomerSexExtensions
{
    public static CustomerSex GetOpposite(this CustomerSex self)
    {
        return self == CustomerSex.Male ? CustomerSex.Female : CustomerSex.Male;
    }
}
