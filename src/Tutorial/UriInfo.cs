/*
 * Each `UriInfo` registers with the `IUriInterpreter` service on `Awake`; `FocusData` is a plain
 * data holder.
 */
using UnityEngine;

namespace Tutorial
{
	public class UriInfo : MonoBehaviour
	{
		public string SegmentName;
		public string[] QueryKeys;
		public GameObject[] QueryValues;

		void Awake()
		{
			Singleton<ServiceLocator>.Instance.GetService<IUriInterpreter>().Register(this);
		}
	}

	public class FocusData
	{
		public WindowType WindowType;
		public int ExtraData;
		public int ItemIndex;
	}
}
