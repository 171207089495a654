/*
 * Builds random "given surname" names from lists in a name database request that Init fetches.
 * Init must run before GenerateName. GenerateName rerolls until the name is not in the reserved
 * list. It does not reserve the result itself, so callers must call ReserveName to keep it unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class NameService : INameService
{
    private GetNameDBRequest _nameDBRequest;
    /// <summary>
    /// A list, so reserving one name twice stores it twice, and each UnreserveName removes only one
    /// copy.
    /// </summary>
    private readonly List<string> _namesTaken;

    public NameService()
    {
        _namesTaken = new List<string>();
    }

    public void Init()
    {
        _nameDBRequest =
            Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetRequest<GetNameDBRequest>();
    }
		
	public void ReserveName(string name)
	{
		_namesTaken.Add(name);
	}

	public void UnreserveName(string name)
	{
		_namesTaken.Remove(name);
	}

	public string GenerateName(CustomerSex sex)
	{
		List<string> names, surnames;

		// Any sex value other than Male draws from the female lists.
		if (sex == CustomerSex.Male)
		{
			names = _nameDBRequest.MaleGiven;
			surnames = _nameDBRequest.MaleSurnames;
		}
		else
		{
			names = _nameDBRequest.FemaleGiven;
			surnames = _nameDBRequest.FemaleSurnames;
		}

		string name = GenerateName(names, surnames);

		while (_namesTaken.Contains(name))
		{
			name = GenerateName(names, surnames);
		}

		return name;
	}

	private string GenerateName(List<string> firstNames, List<string> lastNames)
	{
		return string.Format("{0} {1}", firstNames.xGetRandomItem(), lastNames.xGetRandomItem());
	}
}
