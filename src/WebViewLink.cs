/// <summary>
/// Pages opened in the in-app browser, served by the game server.
/// </summary>
public static class WebViewLink
{
    /// <summary>
    /// Each link is built once, when the class is first used, from ServerUrl as it is at that
    /// moment, so a later change to ServerUrl does not reach these fields.
    /// </summary>
    public static readonly string contact = WWWHelper.ServerUrl + "pages/contact.html";
    public static readonly string information = WWWHelper.ServerUrl + "pages/information.html";
    public static readonly string policy = WWWHelper.ServerUrl + "pages/policy.html";
    public static readonly string terms = WWWHelper.ServerUrl + "pages/terms.html";
    public static readonly string law = WWWHelper.ServerUrl + "pages/law.html";
    public static readonly string company = WWWHelper.ServerUrl + "pages/company.html";
    public static readonly string push = WWWHelper.ServerUrl + "pages/push.html";
}
