/*
 * Holds a character's look and builds random looks from the customization settings.
 * GenerateNewCharacterVisualData picks a body shape and, for regulars only, one of two outfit
 * flags by sex. It then draws skin, clothes colour, hair colour and the face, beard and hair
 * indices from the settings. CharacterCustomization.Customize later reads these fields to dress
 * the model.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class CharacterVisualData
{
    public BodyShapes BodyShape { get; set; }

    public float SkinValue { get; set; }

    public Color ClothesColor { get; set; }

    public Color HairColor { get; set; }

    public int FaceIndex { get; set; }

    public int BeardIndex { get; set; }

    public int HairIndex { get; set; }

    public bool UsesApronOutfit { get; set; }

    public bool UsesStaffOutfit { get; set; }

    public bool UsesTrainerOutfit { get; set; }

    public bool GlovesOutfit { get; set; }

    public bool HoodyOutfit { get; set; }

    public bool SportyOutfit { get; set; }

    public bool LongSleevesOutfit { get; set; }

    public int Glasses { get; set; }

    public int Hat { get; set; }

    public int Scar { get; set; }

    public int Eyebrows { get; set; }
    
    public static CharacterVisualData GenerateNewCharacterVisualData(bool isRegular, CustomerSex sex, bool isStaff)
    {
        var customizationSettings = ServiceLocator.Instance.GetService<ISettingsService>()
            .Load<CharacterCustomizationSettings>();
        // Regulars draw their clothes colour from RegularClothesColor and others from
        // ClothesColors, and staff ignore both.
        var colors = isRegular ? customizationSettings.RegularClothesColor : customizationSettings.ClothesColors;
        var data = new CharacterVisualData();
        // Shapes are picked by position in the array Enum.GetValues returns, which is sorted by
        // underlying value.
        var values = Enum.GetValues(typeof(BodyShapes));
        if (isRegular)
        {
            // Integer Random.Range excludes its upper bound, so regulars only get the shapes at
            // positions 1 and 2.
            data.BodyShape = (BodyShapes) values.GetValue(Random.Range(1, 3));
            if (sex == CustomerSex.Male)
            {
                // This yields 0 or 1 with even odds, so a male regular wears either gloves or the
                // hoody, never both.
                if (Random.Range(0, 2) == 0)
                    data.GlovesOutfit = true;
                else
                    data.HoodyOutfit = true;
            }
            else
            {
                if (Random.Range(0, 2) == 0)
                    data.SportyOutfit = true;
                else
                    data.LongSleevesOutfit = true;
            }
        }
        else
        {
            // Non-regulars can get any body shape and get no outfit flag here.
            data.BodyShape = (BodyShapes) values.GetValue(Random.Range(0, values.Length));
        }

        data.SkinValue = customizationSettings.SkinColors[Random.Range(0, customizationSettings.SkinColors.Length)];
        data.ClothesColor = isStaff ? customizationSettings.StaffColor : colors[Random.Range(0, colors.Length)];
        data.HairColor = customizationSettings.HairColors[Random.Range(0, customizationSettings.HairColors.Length)];
        data.FaceIndex = Random.Range(0, customizationSettings.FaceBeardsHairCount);
        // Negative results mean no beard. With FaceBearlessIndexCount 3 and FaceBeardsHairCount 5
        // the range is -3 to 4, so 3 of the 8 outcomes are beardless.
        data.BeardIndex = Random.Range(-customizationSettings.FaceBearlessIndexCount,
            customizationSettings.FaceBeardsHairCount);
        // The hair index is never negative here, so Customize always enables a hair for generated
        // data.
        data.HairIndex = Random.Range(0, customizationSettings.FaceBeardsHairCount);
        return data;
    }
}
