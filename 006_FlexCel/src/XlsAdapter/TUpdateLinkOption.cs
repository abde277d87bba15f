/*
 * PromptUser is 0, so an unset option means prompting rather than DontUpdate.
 */
namespace FlexCel.XlsAdapter
{
    enum TUpdateLinkOption
    {
        PromptUser = 0,
        DontUpdate = 1,
        SilentlyUpdate = 2
    }
}
