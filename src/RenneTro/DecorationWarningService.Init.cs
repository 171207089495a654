using UniRx;

namespace RenneTro
{
	public partial class DecorationWarningService
	{
		/// <summary>
		/// Needs the dirt service initialised first: the warning follows the gym's cleanliness.
		/// </summary>
		public void Init()
		{
			_gym = ServiceLocator.Instance.GetService<IGymService>();
			ServiceLocator.Instance.GetService<IRenneTroService>().GymCleanliness
				.Subscribe(AreaCleanlinessChanged)
				.AddTo(_disposables);
		}
	}
}
