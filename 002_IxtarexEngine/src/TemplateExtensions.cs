using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public static class TemplateExtensions
    {
        public static TObject GetLoadErrorObject(this TObject template)
        {
            // Checks the template first, then each base in turn, stopping at a null or non-TObject
            // base; for example a clean template over a failed base returns the base.
            for (TObject topLevelTemplate = template; topLevelTemplate != null; topLevelTemplate = topLevelTemplate.Base as TObject)
            {
                if (topLevelTemplate.GetError() != TObject.Error.None)
                    return topLevelTemplate;
            }
            return null;
        }

        public static bool HasTemplateErrors(this ITemplatable instance)
        {
            return instance.GetTemplateError() != TObject.Error.None;
        }

        public static TObject.Error GetTemplateError(this ITemplatable instance)
        {
            var template = instance.GetTemplateErrorObject();
            return template?.GetError() ?? TObject.Error.None;
        }

        public static TObject GetTemplateErrorObject(this ITemplatable instance)
        {
            // An instance without a template reports no error.
            return instance.Template == null ? null : instance.Template.GetLoadErrorObject();
        }
    }
}
