// F1: the Forms app started through its head, also a second time on its data folder, reaches the main menu, which asks an unregistered learner to log in or register
using System;
using System.IO;
using TelreRen.Mobile.Forms.ContentPages;
using Xunit;

namespace TelreRen.Tests.FormsHead
{
	[Collection("Forms")]
	public class FormsStartTests
	{
		[Fact]
		public void Start_UnregisteredLearner_MainMenuAsksLoginOrRegister()
		{
			var data = Path.Combine(Path.GetTempPath(), "forms-f1-" + Guid.NewGuid().ToString("N"));
			var d = global::TelreRen.Mobile.Forms.Head.FormsHead.Start(data);
			// started again before anyone logged in (a new process has no pooled connection)
			SQLite.SQLiteAsyncConnection.ResetPool();
			d = global::TelreRen.Mobile.Forms.Head.FormsHead.Start(data);
			var page = d.Print();
			Assert.StartsWith("== HauptmenuXamlPage", page);
			Assert.Contains("Lernen nach Themen", page);
			Assert.Contains("[Registrieren | Anmelden]", page);
			d.Answer("Anmelden");
			Assert.IsType<ZugangsdatenPage>(d.CurrentPage);
		}
	}
}
