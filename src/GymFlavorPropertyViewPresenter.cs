/*
 * Plain view holding an icon image and a text label for callers.
 */
using MVC;
using UnityEngine.UI;

public class GymFlavorPropertyViewPresenter : BaseViewPresenter
{
    public Image Icon;
    public Text Text;
}
