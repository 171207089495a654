/*
 * Applies a CharacterVisualData to a spawned character model by finding named child transforms.
 * Awake loads the customization settings, and Customize reads them for body blend-shape weights
 * and body materials, so Awake must run first. Customize sets the body material with skin and
 * clothes overrides, shows or hides clothing pieces to match the outfit flags, then enables the
 * chosen face and, for non-negative indices, one hair and one beard. One MaterialPropertyBlock is
 * reused to tint each of them. Missing Body, Hood, Shorts, Apron, Faces or Beards children are
 * skipped, and the beard step ends the method.
 */
using UnityEngine;

public class CharacterCustomization : MonoBehaviour
{
    /// <summary>
    /// Beard blend-shape weight is looked up by face index, not beard index: faces 0 and 1 give 0,
    /// face 2 gives 25, face 3 gives 50 and face 4 gives 100.
    /// </summary>
    private readonly float[] _blendshapesBeards = { 0f, 0f, 25f, 50f, 100f };

    private CharacterCustomizationSettings _settings;

    private void Awake()
    {
        _settings = ServiceLocator.Instance.GetService<ISettingsService>().Load<CharacterCustomizationSettings>();
    }

    public void Customize(CharacterVisualData data, CustomerSex sex)
    {
        var body = gameObject.transform.xFindChild("Body");
        var materialBlock = new MaterialPropertyBlock();
        // Blend shape 0 is the only shape driven here, on both the body mesh and the beard mesh.
        var index = 0;
        if (body)
        {
            var mesh = body.GetComponent<SkinnedMeshRenderer>();
            // The weight comes from the settings array indexed by the BodyShape enum's integer
            // value.
            mesh.SetBlendShapeWeight(index, _settings.BodyShapes[(int) data.BodyShape]);
            Material matToSet;
            // The first true flag wins, so apron beats staff, staff beats trainer, and so on.
            // Apron, staff and trainer use one material for every body shape, while the other
            // outfits and the plain body pick a material per shape. For example, a male with both
            // GlovesOutfit and HoodyOutfit set gets the gloves material.
            if (sex == CustomerSex.Male)
            {
                if (data.UsesApronOutfit)
                    matToSet = _settings.ApronМaleМаterial;
                else if (data.UsesStaffOutfit)
                    matToSet = _settings.StaffMaleMaterial;
                else if (data.UsesTrainerOutfit)
                    matToSet = _settings.TrainerMaleMaterial;
                else if (data.GlovesOutfit)
                    matToSet = _settings.MalеGlovesBodyMaterial[(int) data.BodyShape];
                else if (data.HoodyOutfit)
                    matToSet = _settings.MalеShortsAndHoodBodyMaterial[(int) data.BodyShape];
                else
                    matToSet = _settings.MaleBodyMaterial[(int) data.BodyShape];
            }
            else
            {
                // The female order mirrors the male one, with sporty and long-sleeve outfits in
                // place of gloves and hoody.
                if (data.UsesApronOutfit)
                    matToSet = _settings.ApronFemaleМаterial;
                else if (data.UsesStaffOutfit)
                    matToSet = _settings.StaffFemaleMaterial;
                else if (data.UsesTrainerOutfit)
                    matToSet = _settings.TrainerFemaleMaterial;
                else if (data.SportyOutfit)
                    matToSet = _settings.FemaleSportyBodyMaterial[(int) data.BodyShape];
                else if (data.LongSleevesOutfit)
                    matToSet = _settings.FemaleLongsleevesBodyMaterial[(int) data.BodyShape];
                else
                    matToSet = _settings.FemaleBodyMaterial[(int) data.BodyShape];
            }

            mesh.material = matToSet;
            // Reading the renderer's current overrides first keeps its other overridden properties
            // when the block is written back.
            mesh.GetPropertyBlock(materialBlock);
            materialBlock.SetFloat("_SkinValue", data.SkinValue);
            materialBlock.SetColor("_ClothesColor", data.ClothesColor);
            mesh.SetPropertyBlock(materialBlock);
        }

        var hood = gameObject.transform.xFindChild("Hood");
        if (hood)
        {
            // Hood and shorts are both shown only for the hoody outfit, but each still receives
            // the clothes colour while hidden.
            hood.gameObject.SetActive(data.HoodyOutfit);
            SetDiffusePower(hood, data.ClothesColor, materialBlock);
        }

        var shorts = gameObject.transform.xFindChild("Shorts");
        if (shorts)
        {
            shorts.gameObject.SetActive(data.HoodyOutfit);
            SetDiffusePower(shorts, data.ClothesColor, materialBlock);
        }

        var apron = gameObject.transform.xFindChild("Apron");
        if (apron)
        {
            // Apron visibility follows UsesApronOutfit alone, for either sex.
            apron.gameObject.SetActive(data.UsesApronOutfit);
            SetDiffusePower(apron, data.ClothesColor, materialBlock);
        }

        var faces = gameObject.transform.xFindChild("Faces");
        if (faces)
        {
            // All faces are hidden before the chosen one is shown, so a model customized twice
            // keeps only the latest face.
            DisableAllChildrenIn(faces);
            var faceIndex = data.FaceIndex;
            // FaceIndex is a child position under Faces, so the child order must line up with the
            // indices the settings produce.
            var face = faces.GetChild(faceIndex);
            face.gameObject.SetActive(true);
            var rend = face.GetComponent<Renderer>();
            rend.GetPropertyBlock(materialBlock);
            // The face gets the same _SkinValue as the body, so face and body share one skin tone.
            materialBlock.SetFloat("_SkinValue", data.SkinValue);
            rend.SetPropertyBlock(materialBlock);
        }

        var hairs = gameObject.transform.xFindChild("Hairs");
        DisableAllChildrenIn(hairs);
        // A negative HairIndex leaves every hair hidden.
        if (data.HairIndex >= 0)
        {
            var hair = hairs.GetChild(data.HairIndex).gameObject;
            hair.SetActive(true);
            var rend = hair.GetComponent<Renderer>();
            rend.GetPropertyBlock(materialBlock);
            materialBlock.SetColor("_HairColor", data.HairColor);
            rend.SetPropertyBlock(materialBlock);
        }

        var beards = gameObject.transform.xFindChild("Beards");
        if (!beards)
            return;
        DisableAllChildrenIn(beards);
        // A negative BeardIndex means beardless, and all beards stay hidden.
        if (data.BeardIndex < 0)
            return;
        var beard = beards.GetChild(data.BeardIndex).gameObject;
        beard.SetActive(true);
        var mesh2 = beard.GetComponent<SkinnedMeshRenderer>();
        // The beard's blend shape 0 follows the face chosen above, through the per-face table in
        // the field.
        mesh2.SetBlendShapeWeight(index, _blendshapesBeards[data.FaceIndex]);
        mesh2.GetPropertyBlock(materialBlock);
        // The beard uses the same _HairColor value as the hair.
        materialBlock.SetColor("_HairColor", data.HairColor);
        mesh2.SetPropertyBlock(materialBlock);
    }

    /// <summary>
    /// Writes the clothes colour into the _DiffusePower colour property of a clothing piece's
    /// skinned renderer and keeps that renderer's other overrides.
    /// </summary>
    private void SetDiffusePower(Transform go, Color color, MaterialPropertyBlock materialBlock)
    {
        var mesh = go.GetComponent<SkinnedMeshRenderer>();
        mesh.GetPropertyBlock(materialBlock);
        materialBlock.SetColor("_DiffusePower", color);
        mesh.SetPropertyBlock(materialBlock);
    }

    /// <summary>
    /// Deactivates each direct child. Deeper descendants keep their own active flags but are hidden
    /// along with their parent.
    /// </summary>
    private void DisableAllChildrenIn(Transform t)
    {
        foreach (Transform child in t)
            child.gameObject.SetActive(false);
    }
}
