/*
 * Opens and closes the door's Animator whenever any character stands near it, and plays a door
 * sound on each change. Start looks up the visit director, and if there is none the component
 * stays idle. Update polls CheckIfShouldOpen every frame. That method scans regulars, retired
 * regulars, customers, staff and dismissed staff, in that order, and stops at the first one close
 * enough.
 */
using UnityEngine;

public class DoorOpening : MonoBehaviour {

	ISoundService _soundService;
	IVisitDirectorService _visitDirector;
	IStaffService _staff;
	Animator _doorAnimation;

	bool _isEnabled;
	bool _isDoorOpen;

	void Start()
	{
		_visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
		// Without a visit director, _isEnabled stays false and Update returns at once, so the
		// Animator and the other services are never fetched.
		_isEnabled = _visitDirector != null;
		if (!_isEnabled) {
			return;
		}
		_doorAnimation = GetComponent<Animator>();
		_soundService = ServiceLocator.Instance.GetService<ISoundService>();
		_staff = ServiceLocator.Instance.GetService<IStaffService>();
	}

	void Update()
	{
		if (!_isEnabled) {
			return;
		}
		var open = CheckIfShouldOpen();
		_doorAnimation.SetBool("Open", open);
		// _isDoorOpen holds the previous frame's result, so the sound plays only when the state
		// flips, not on every frame the door stays open.
		if (_isDoorOpen != open) {
			_soundService.PlaySfx(open ? "DoorOpen" : "DoorClose");
		}
		_isDoorOpen = open;
	}

	bool CheckIfShouldOpen()
	{
		var itemPos = transform.position;
		var regulars = _visitDirector.RegularCustomers;
		for (int i = 0; i < regulars.Count; i++) {
			var pos = regulars[i].transform.localPosition;
			// A squared distance under 4 means within 2 units; comparing squares avoids a square
			// root per character.
			if ((pos - itemPos).sqrMagnitude < 4) {
				return true;
			}
		}

		var retiredRegular = _visitDirector.RetiredRegularCustomers;
		for (int i = 0; i < retiredRegular.Count; i++) {
			var pos = retiredRegular[i].transform.localPosition;
			if ((pos - itemPos).sqrMagnitude < 4) {
				return true;
			}
		}

		var customers = _visitDirector.Customers;
		for (int i = 0; i < customers.Count; i++) {
			var pos = customers[i].transform.localPosition;
			if ((pos - itemPos).sqrMagnitude < 4) {
				return true;
			}
		}

		var staff = _staff.StaffMemberViews;
		for (int i = 0; i < staff.Count; i++) {
			var pos = staff[i].transform.localPosition;
			if ((pos - itemPos).sqrMagnitude < 4) {
				return true;
			}
		}

		var retiredStaff = _staff.DismissedStaffMemberViews;
		for (int i = 0; i < retiredStaff.Count; i++) {
			var pos = retiredStaff[i].transform.localPosition;
			if ((pos - itemPos).sqrMagnitude < 4) {
				return true;
			}
		}

		return false;
	}

}
