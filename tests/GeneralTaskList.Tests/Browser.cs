using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeVan.GeneralTaskList.Tests {
	/// <summary>
	/// Drives the running site as a browser does: GET a page, post its form back with its hidden
	/// fields, the clicked button (or __EVENTTARGET for a link button) and the cookies. Each page
	/// must close the database connections it opens.
	/// </summary>
	public class Browser {
		public static readonly string Site = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
		// The SQL Server stand-in's port in Web.config's ConnectionString.
		const int DatabasePort = 14330;
		public readonly CookieContainer Cookies = new CookieContainer();
		private readonly HttpClient client;
		public string Page = string.Empty;
		public Uri Url;

		public Browser() {
			client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies });
		}

		public static Browser SignIn(string Username, string Password, bool RememberMe = false) {
			Browser b = new Browser();
			b.Get("login.aspx");
			b.Click("btnLogIn", ("txtUserName", Username), ("txtPassword", Password), ("chkRememberMe", RememberMe ? "on" : null));
			return b;
		}

		public void Get(string Path) {
			Load(() => client.GetAsync(new Uri(new Uri(Site + "/"), Path)).Result);
		}

		/// <summary>Clicks a button, image button or link button (or changes an AutoPostBack control) named Name; a null value leaves a field out.</summary>
		public void Click(string Name, params (string Name, string Value)[] Values) {
			Dictionary<string, string> form = Fields();
			Match input = Regex.Match(Page, "<input[^>]*type=\"(submit|image)\"[^>]*name=\"" + Regex.Escape(Name) + "\"[^>]*?(?:value=\"([^\"]*)\")?[^>]*>");
			if (input.Success && input.Groups[1].Value == "submit") form[Name] = WebUtility.HtmlDecode(input.Groups[2].Value);
			else if (input.Success) { form[Name + ".x"] = "1"; form[Name + ".y"] = "1"; }
			else form["__EVENTTARGET"] = Name;
			foreach ((string Name, string Value) v in Values) {
				if (v.Value == null) form.Remove(v.Name);
				else form[v.Name] = v.Value;
			}
			string action = WebUtility.HtmlDecode(Regex.Match(Page, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			Load(() => client.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(form)).Result);
		}

		/// <summary>The full name of the one form field whose name ends with Suffix (controls inside the grid).</summary>
		public string Field(string Suffix) {
			return Regex.Matches(Page, "(?:name=\"|__doPostBack\\(&#39;)([^\"&]*)").Select(m => m.Groups[1].Value).First(n => n.EndsWith(Suffix));
		}

		/// <summary>The value of the option shown as Text in the select named Name.</summary>
		public string Option(string Name, string Text) {
			string select = Regex.Match(Page, "<select[^>]*name=\"" + Regex.Escape(Name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
			return WebUtility.HtmlDecode(Regex.Match(select, "value=\"([^\"]*)\">" + Regex.Escape(WebUtility.HtmlEncode(Text)) + "</option>").Groups[1].Value);
		}

		/// <summary>The texts of the options of the select named Name, in order.</summary>
		public List<string> Options(string Name) {
			string select = Regex.Match(Page, "<select[^>]*name=\"" + Regex.Escape(Name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
			return Regex.Matches(select, ">([^<]*)</option>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
		}

		/// <summary>What the page shows as text.</summary>
		public string Text {
			get { return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Page, "<(script|style).*?</\\1>", " ", RegexOptions.Singleline), "<[^>]+>", " ")), "\\s+", " "); }
		}

		public Dictionary<string, string> Fields() {
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Page, "<input((?:[^>\"]|\"[^\"]*\")*)>")) {
				string a = m.Groups[1].Value;
				string name = Regex.Match(a, "name=\"([^\"]*)\"").Groups[1].Value;
				string type = Regex.Match(a, "type=\"([^\"]*)\"").Groups[1].Value;
				if (name == "" || type == "submit" || type == "image") continue;
				if ((type == "checkbox" || type == "radio") && !a.Contains("checked")) continue;
				Match value = Regex.Match(a, "value=\"([^\"]*)\"");
				form[name] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : (type == "checkbox" ? "on" : "");
			}
			foreach (Match m in Regex.Matches(Page, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline)) {
				string name = Regex.Match(m.Groups[1].Value, "name=\"([^\"]*)\"").Groups[1].Value;
				Match selected = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (!selected.Success && !m.Groups[1].Value.Contains("size=")) selected = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
				if (selected.Success) form[name] = WebUtility.HtmlDecode(selected.Groups[1].Value);
			}
			foreach (Match m in Regex.Matches(Page, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline)) {
				form[m.Groups[1].Value] = Regex.Replace(WebUtility.HtmlDecode(m.Groups[2].Value), "^\r?\n", "");
			}
			return form;
		}

		/// <summary>Established connections (state 01) to the database stand-in, from /proc/net/tcp.</summary>
		static int DatabaseConnections() {
			return File.ReadLines("/proc/net/tcp").Skip(1).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				.Count(f => f[2].EndsWith(":" + DatabasePort.ToString("X4")) && f[3] == "01");
		}

		private void Load(Func<HttpResponseMessage> Request) {
			int open = DatabaseConnections();
			HttpResponseMessage r = Request();
			Page = r.Content.ReadAsStringAsync().Result;
			Url = r.RequestMessage.RequestUri;
			if (Page.Contains("Error 500") || Page.Contains("Server Error")) throw new Exception("The page failed: " + Text);
			if (DatabaseConnections() > open) throw new Exception("The page left a database connection open: " + Url);
		}
	}
}
