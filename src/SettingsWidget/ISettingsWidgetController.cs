/*
 * Settings service whose only member sets the background music volume.
 */
using UniRx;

namespace SettingsWidget
{
    public interface ISettingsWidgetController : IService
    {
        void ChangeBgmVolume(float volume);
    }
}
