/*
 * Names nine actions, About through Quit, with explicit integer values zero to eight.
 */
namespace FolderColorPicker.Enums
{
    public enum BurgerParameter
    {
        About = 0,
        Register = 1,
        RequestTrial = 2,
        CheckUpdates = 3,
        Preferences = 4,
        Faq = 5,
        Support = 6,
        Privacy = 7,
        Quit = 8
    }
}
