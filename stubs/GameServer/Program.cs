// Stand-in for the game's own server (not the maker's code): accounts, login, Facebook login, password reset and
// cloud save, kept in memory, answering the game's JumpSmashServerManager over HTTP on 127.0.0.1.
// Usage: GameServer PORT [ANNOUNCEMENT]
// Every endpoint takes form fields (POST) or query fields (GET) and answers 200 with
// {"status": "ok" | "has_record" | "no_record" | "invalid_login" | "failed", "message": "...", "data": {string: string}}.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;

namespace GameServer
{
	class Account
	{
		public string Password;          // MD5 hex as the game sends it
		public string FacebookId = "";
		public string PictureUrl = "";
		public Dictionary<string, string> Progress = new Dictionary<string, string>();
		public string LastUpdateTime = ""; // "yyyy-MM-dd HH:mm:ss+00:00" (UTC), empty before the first save
	}

	static class Program
	{
		static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		static string baseUrl;
		static string announcement = "";

		// A 1x1 PNG: the default profile picture every registered account points to
		static readonly byte[] defaultPicture = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

		static int Main(string[] args)
		{
			if (args.Length < 1 || !int.TryParse(args[0], out int port))
			{
				Console.Error.WriteLine("usage: GameServer PORT [ANNOUNCEMENT]");
				return 2;
			}
			if (args.Length > 1) announcement = args[1];
			baseUrl = "http://127.0.0.1:" + port;

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(baseUrl + "/");
			listener.Start();
			Console.WriteLine("listening on " + baseUrl + "/");
			Console.Out.Flush();

			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try { Handle(context); }
				catch (Exception e) { Console.Error.WriteLine(e); }
				finally { context.Response.Close(); }
			}
		}

		static void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			if (path == "picture/default.png")
			{
				context.Response.ContentType = "image/png";
				context.Response.OutputStream.Write(defaultPicture, 0, defaultPicture.Length);
				return;
			}

			NameValueCollection form = HttpUtility.ParseQueryString(context.Request.Url.Query);
			if (context.Request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
				}
			}
			string email = form["email"] ?? "";
			string password = form["password"] ?? "";
			Console.WriteLine("request " + path + " " + email);

			Dictionary<string, string> data = new Dictionary<string, string>();
			string status = "ok";
			string message = "";
			Account account;

			switch (path)
			{
				case "ping":
					break;

				case "register":
					if (email == "" || password == "") { status = "failed"; message = "Email and password are required."; }
					else if (accounts.ContainsKey(email)) { status = "has_record"; message = "This email has already been registered."; }
					else
					{
						accounts[email] = new Account { Password = password, PictureUrl = baseUrl + "/picture/default.png" };
						data["email"] = email;
						message = "Registered.";
					}
					break;

				case "login":
					if (!accounts.TryGetValue(email, out account) || account.Password != password) { status = "invalid_login"; message = "Invalid username or password."; }
					else
					{
						data["profile_picture_url"] = account.PictureUrl;
						AddProgress(account, data);
						message = "Logged in.";
					}
					break;

				case "login_facebook":
				{
					string facebookId = form["facebook_id"] ?? "";
					if (email == "" || facebookId == "") { status = "failed"; message = "Email and Facebook id are required."; break; }
					if (!accounts.TryGetValue(email, out account))
					{
						// First Facebook login: an account with a generated password
						account = new Account { Password = RandomHex(16) };
						accounts[email] = account;
					}
					if (account.FacebookId != "" && account.FacebookId != facebookId) { status = "invalid_login"; message = "This email belongs to another Facebook user."; break; }
					account.FacebookId = facebookId;
					data["password"] = account.Password;
					if (account.PictureUrl != "") data["profile_picture_url"] = account.PictureUrl;
					AddProgress(account, data);
					message = "Logged in with Facebook.";
					break;
				}

				case "reset_password":
					if (!accounts.TryGetValue(email, out account)) { status = "no_record"; message = "Invalid username."; }
					else
					{
						string newPassword = RandomHex(4);
						account.Password = Md5Hex(newPassword);
						Console.WriteLine("mail to " + email + ": your new password is " + newPassword);
						message = "New password is sent to " + email + ".";
					}
					break;

				case "get_data":
				{
					string key = form["key"] ?? "";
					if (!accounts.TryGetValue(email, out account)) { status = "no_record"; message = "No such account."; }
					else if (key == "last_update_time") data[key] = account.LastUpdateTime;
					else data[key] = account.Progress.TryGetValue(key, out string value) ? value : "";
					break;
				}

				case "save":
					if (!accounts.TryGetValue(email, out account) || account.Password != password) { status = "invalid_login"; message = "Invalid username or password."; }
					else
					{
						account.Progress.Clear();
						foreach (string key in form.AllKeys)
						{
							if (key != null && key != "email" && key != "password") account.Progress[key] = form[key];
						}
						account.LastUpdateTime = Now();
						data["last_update_time"] = account.LastUpdateTime;
						message = "Saved.";
					}
					break;

				case "load":
					if (!accounts.TryGetValue(email, out account) || account.Password != password) { status = "invalid_login"; message = "Invalid username or password."; }
					else if (account.LastUpdateTime == "") { status = "no_record"; message = "No saved progress."; }
					else { AddProgress(account, data); message = "Loaded."; }
					break;

				case "announcement":
					if (!accounts.TryGetValue(email, out account) || account.Password != password) { status = "invalid_login"; message = "Invalid username or password."; }
					else data["announcement"] = announcement;
					break;

				default:
					context.Response.StatusCode = 404;
					return;
			}

			byte[] answer = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "status", status }, { "message", message }, { "data", data } },
				new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(answer, 0, answer.Length);
		}

		static void AddProgress(Account account, Dictionary<string, string> data)
		{
			foreach (KeyValuePair<string, string> field in account.Progress) data[field.Key] = field.Value;
			data["last_update_time"] = account.LastUpdateTime;
		}

		static string Now()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "+00:00";
		}

		static string RandomHex(int byteCount)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(byteCount)).ToLowerInvariant();
		}

		static string Md5Hex(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}
}
