/*
 * Builds regular shop models, either for existing regular customers or for one shop id given
 * retired names.
 */
using AI;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public interface IRegularShopModelRepository
{
    List<RegularShopModel> GenerateExistingRegularsModels(IList<RegularCustomer> regularCustomers);
    RegularShopModel GenerateModelForShopId(string id, List<string> retiredNames);
}
