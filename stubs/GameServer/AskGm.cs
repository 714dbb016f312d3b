// Stands in for the game's server (login service, ask GM): keeps the questions that each account asked.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public static class AskGm
    {
        class Question
        {
            public string Name;
            public string Text;
        }

        /// <summary>The client joins a question's title and text with this.</summary>
        const string Joint = "--------";

        static readonly Dictionary<string, List<Question>> sQuestions = new Dictionary<string, List<Question>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// act=ask: {"result":n}, n the account's question count, 0 when refused (unknown account,
        /// empty text, too many questions). act=list: the account's questions (ixlelia XML).
        /// </summary>
        public static string Answer(NameValueCollection query)
        {
            Account account = Accounts.Find(query["account"]);
            List<Question> questions = null;
            if (account != null && !sQuestions.TryGetValue(account.Name, out questions))
                sQuestions[account.Name] = questions = new List<Question>();
            switch (query["act"])
            {
                case "ask":
                    string text = query["text"] ?? string.Empty;
                    if (questions == null || text.Length == 0 || questions.Count >= World.Settings.GmMaxQuestions)
                        return "{\"result\":0}";
                    int joint = text.IndexOf(Joint);
                    questions.Add(new Question
                    {
                        Name = joint < 0 ? text : text.Substring(0, joint),
                        Text = joint < 0 ? string.Empty : text.Substring(joint + Joint.Length),
                    });
                    return "{\"result\":" + questions.Count + "}";
                case "list":
                    return new XElement("ixlelia",
                        new XElement("result", questions == null ? 0 : 1),
                        new XElement("cookie", account == null ? string.Empty : account.Name),
                        new XElement("questions", (questions ?? new List<Question>()).Select(q =>
                            new XElement("question", new XElement("name", q.Name), new XElement("text", q.Text))))).ToString();
            }
            return null;
        }
    }
}
