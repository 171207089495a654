/*
 * Makes the given section views behave like tabs: clicking one focuses it and unfocuses all the
 * others, and the first section starts focused.
 */
using UniRx;

namespace Sections
{
    public class SectionController
    {
        private readonly ISectionViewPresenter[] _sectionViewPresenters;

        public SectionController(ISectionViewPresenter[] sectionViewPresenters)
        {
            _sectionViewPresenters = sectionViewPresenters;

            foreach (var vp in sectionViewPresenters)
            {
                vp.OnSectionButtonClicked().Subscribe(_ => { Activate(vp); }).AddTo(vp);
            }

            // The array must not be empty, because its first entry is focused at startup.
            Activate(sectionViewPresenters[0]);
        }

        private void Activate(ISectionViewPresenter vp)
        {
            for (var i = 0; i < _sectionViewPresenters.Length; i++)
            {
                _sectionViewPresenters[i].FocusSection(_sectionViewPresenters[i] == vp);
            }
        }
    }
}
