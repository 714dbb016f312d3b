using System.Collections.Generic;

/// <summary>
/// The GM service's answer to the list of the user's questions (XML):
/// &lt;ixlelia&gt;&lt;result&gt;n&lt;/result&gt;&lt;cookie&gt;..&lt;/cookie&gt;&lt;questions&gt;&lt;question&gt;&lt;name&gt;..&lt;/name&gt;&lt;text&gt;..&lt;/text&gt;&lt;/question&gt;..&lt;/questions&gt;&lt;/ixlelia&gt;.
/// result is above 0 when the list could be read.
/// </summary>
public class ixlelia
{
    public class question
    {
        public string name;
        public string text;
    }

    public int result;
    public string cookie;
    public List<question> questions;
}
