/*
 * Selects a staff member from its StaffModel.
 */
namespace EntitySelection
{
	public interface IStaffSelectionController : IService
	{
		void Select( StaffModel staffModel );
	}
}
