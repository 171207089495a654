/*
 * Stores the palettes, body shapes and materials used for character appearance as one editable
 * asset. The inspector sets every array's length, so the lengths come from the asset and not from
 * code here.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "CharacterCustomization", menuName = "Settings/CharacterCustomization")]
public class CharacterCustomizationSettings : GymWorld.Settings
{
    //SKIN COLORS
    public float[] SkinColors;

    //CLOTHES COLORS
    public Color[] ClothesColors;
    public Color[] RegularClothesColor;

    //HAIR COLORS
    public Color[] HairColors;

    public Color StaffColor;

    //BODYSHAPES
    public float[] BodyShapes;
    
    /// <summary>
    /// Nothing in this class ties the lengths of these material arrays to each other or to the
    /// palettes above.
    /// </summary>
    public Material[] MaleBodyMaterial;
    public Material[] MalеGlovesBodyMaterial;
    public Material[] MalеShortsAndHoodBodyMaterial;
    public Material[] FemaleBodyMaterial;
    public Material[] FemaleSportyBodyMaterial;
    public Material[] FemaleLongsleevesBodyMaterial;
    
    public Material ApronМaleМаterial;
    public Material ApronFemaleМаterial;
    public Material StaffMaleMaterial;
    public Material StaffFemaleMaterial;
    public Material TrainerMaleMaterial;
    public Material TrainerFemaleMaterial;

    public int FaceBeardsHairCount = 5;

    [Tooltip("The bigger the index the higher chance of beardless roll")]
    public int FaceBearlessIndexCount = 2;
}
