/*
 * Supplies competition models and streams the current array of regular customer models.
 */
using System;
using UniRx;
using UnityEngine;

namespace TournamentWindow
{
	public interface IModelRepository
	{
		IObservable<IRegularCustomerModel[]> OnRegularCustomerModelsChanged();
		CompetitionModel[] GetCompetitionModels();
	}
}
