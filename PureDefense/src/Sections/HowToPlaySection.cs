/*
 * Sets up this game's how-to-play section on top of the shared base section, handing it the
 * previous section id and the extended game template, then filling its howToPlay list with eleven
 * translated entries before calling the base change handler.
 */
namespace PureDefense.Sections 
{
    class HowToPlaySection : Quasar.GameUtils.Sections.HowToPlaySection
    {
        public HowToPlaySection(int previousSectionId)
            : base(previousSectionId, PureDefense.Template.ExtendedGameTemplate.Template)
        {
            // Each entry pairs the text for translation key HOW_TO_PLAY_n with the string n,
            // running from 0 to 10, so a new entry needs both a matching translation key and the
            // next number.
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_0"), "0");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_1"), "1");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_2"), "2");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_3"), "3");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_4"), "4");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_5"), "5");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_6"), "6");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_7"), "7");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_8"), "8");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_9"), "9");
            howToPlay.AddItem(Quasar.Language.LanguageExtender.Translate("HOW_TO_PLAY_10"), "10");
            // Called only after every entry is added, so the handler sees the complete list.
            base.OnChange(false);
        }
    }
}
