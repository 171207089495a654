/*
 * Carries a character's name, sex and visual data in readonly fields between the editor controller
 * and its listeners.
 */
namespace CharacterEditor
{
	public class CharacterNameSexAndVisual
	{
		public readonly string Name;
		public readonly CustomerSex Sex;
		public readonly CharacterVisualData VisualData;

		public CharacterNameSexAndVisual(string name, CustomerSex sex, CharacterVisualData visualData)
		{
			Name = name;
			Sex = sex;
			VisualData = visualData;
		}
	}
}
