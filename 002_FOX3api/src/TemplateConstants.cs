/// <summary>
/// Holds the template root folder path; its trailing slash lets a file name be appended directly.
/// </summary>
public static class TemplateConstants
{
    public const string TEMPLATE_ROOT = "Assets/Standard Assets/Torravan/System/Template/";

}
