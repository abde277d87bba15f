using System.Configuration;

namespace ApplicationServices
{
    /// <summary>The program's settings that screens read (App.config appSettings).</summary>
    public static class Settings
    {
        /// <summary>True when the setting HideJournalsRestricted is true: the hide-journals choice is not offered.</summary>
        public static bool IsHideJournalsRestricted()
        {
            bool restricted;
            return bool.TryParse(ConfigurationManager.AppSettings["HideJournalsRestricted"], out restricted) && restricted;
        }
    }
}
