/*
 * Builds shop card models in two ways. Hired regulars become cards from their live data. Shop
 * slots become new candidates built from settings options, with a random sex and a freshly
 * reserved name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class RegularShopModelRepository : IRegularShopModelRepository
{
    private readonly INameService _nameService;

    private readonly List<RegularShopAttractOption> _shopOptions;

    public RegularShopModelRepository()
    {
        _shopOptions = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().GetRegularsData();
        _nameService = Singleton<ServiceLocator>.Instance.GetService<INameService>();
    }

    public List<RegularShopModel> GenerateExistingRegularsModels(IList<RegularCustomer> regularCustomers)
    {
        // Cards for hired regulars have an empty ID, cost 0, one star, the hired flag set, unlock
        // level 0 and no character-creator flag.
        return regularCustomers.Select((regular) => new RegularShopModel(string.Empty, regular.Name, regular.CustomerSex, regular.Stats, 0, 1, true, 0, regular.State.CharacterVisualData, false)).ToList();
    }

    public RegularShopModel GenerateModelForShopId(string id, List<string> retiredNames)
    {
        var option = _shopOptions.FirstOrDefault((s) => s.RegularShopData.ID == id);
        var metaData = option.RegularShopData;
        // The integer overload of `Random.Range` excludes the upper bound, so the sex value is 0
        // or 1.
        var sex = (CustomerSex)Random.Range(0, 2);
        string name;
        // Names are regenerated until one is not on the retired list, so dismissed regulars' names
        // are not reused.
        do
        {
            name = _nameService.GenerateName(sex);
        } while (retiredNames.Contains(name));

        // The chosen name is reserved with the name service before the model is returned.
        _nameService.ReserveName(name);
        return new RegularShopModel(metaData.ID, name, sex, new RegularStats() { Strength = option.Strength, Speed = option.Speed, Beauty = option.Beauty }, option.Cost, metaData.Stars,
            false, option.LevelUnlock, CharacterVisualData.GenerateNewCharacterVisualData(true, sex, false), option.PlayerCreated);
    }
}
