/*
 * Builds the tournament window models from services captured at construction. Regular customer
 * models are regenerated as a whole new array each time the regular customers collection changes
 * size, with an initial array emitted first. Competition models are created one per competition
 * the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace TournamentWindow
{
    public class ModelRepository : IModelRepository
    {
        readonly IVisitDirectorService _visitDirectorService;
        readonly ICompetitionsService _competitionService;
        readonly IGymService _gymService;

        public ModelRepository()
        {
            _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            _competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
            _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

        }

        public IObservable<IRegularCustomerModel[]> OnRegularCustomerModelsChanged()
        {
            // With false, the count stream does not emit on subscribe, so StartWith supplies the
            // first array. That array is built when this method is called, not when a subscriber
            // attaches.
            return _visitDirectorService.RegularCustomers.ObserveCountChanged(false)
                    .Select(_ =>
                    {
                        return GenerateCustomerModels();
                    })
                    .StartWith(GenerateCustomerModels());
        }

        private IRegularCustomerModel[] GenerateCustomerModels()
        {
            return _visitDirectorService.RegularCustomers.Select((regular) =>
            {
                return new RegularCustomerModel(regular);
            }).ToArray();
        }

        public CompetitionModel[] GetCompetitionModels()
        {
            // 6 is only the starting capacity; more competitions just grow the list.
            var competitions = new List<CompetitionModel>(6);

            var comps = _competitionService.GetCompetitions();

            foreach (var competition in comps)
            {
                // The competition's CompetitionEnd stream is passed in as the remaining-time
                // stream.
                competitions.Add(new CompetitionModel(competition.Type, competition.CompetitionStat, competition.CompetitionEnd, competition.RegularCustomerName, competition.Result));
            }

            return competitions.ToArray();
        }
    }
}
