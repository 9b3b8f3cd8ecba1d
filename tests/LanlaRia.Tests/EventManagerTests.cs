/*
 * Checks the static event manager: a name leaves the shared table when its last listener goes, and
 * a broadcast reaches only listeners with the same argument types. It also checks that
 * RemoveAllListeners clears every arity at once. A last test checks that SetVector changes the
 * caller's own vector.
 */
using System;
using UnityEngine;
using Xunit;

namespace LanlaRia.Tests
{
	public class EventManagerTests
	{
		/// <summary>
		/// eventTable is static and shared by all arities, so each test clears it first.
		/// </summary>
		public EventManagerTests () { EventManager.RemoveAllListeners (); }

		[Fact]
		public void NameIsDroppedWhenItsLastListenerGoes ()
		{
			int heard = 0;
			Callback first = () => heard++, second = () => heard += 10;
			EventManager.AddListener ("GoldChanged", first);
			EventManager.AddListener ("GoldChanged", second);

			EventManager.RemoveListener ("GoldChanged", first);
			EventManager.Broadcast ("GoldChanged");
			// After one of the two listeners is removed, the name must stay, and a broadcast calls
			// only the second, adding 10.
			Assert.Equal (10, heard);
			Assert.True (EventManagerBase.eventTable.ContainsKey ("GoldChanged"));

			EventManager.RemoveListener ("GoldChanged", second);
			Assert.False (EventManagerBase.eventTable.ContainsKey ("GoldChanged"));
			// Broadcasting a name that has no listeners must do nothing.
			EventManager.Broadcast ("GoldChanged");
			Assert.Equal (10, heard);
		}

		[Fact]
		public void ListenerOfAnotherArityIsNotCalled ()
		{
			int heard = 0;
			EventManager<int>.AddListener ("PlayerHPChanged", hp => heard = hp);

			// The same name with no arguments, a string, or two ints must all skip the int
			// listener.
			EventManager.Broadcast ("PlayerHPChanged");
			EventManager<string>.Broadcast ("PlayerHPChanged", "50");
			EventManager<int, int>.Broadcast ("PlayerHPChanged", 50, 50);
			Assert.Equal (0, heard);

			EventManager<int>.Broadcast ("PlayerHPChanged", 50);
			Assert.Equal (50, heard);
		}

		[Fact]
		public void RemoveAllListenersClearsEveryArity ()
		{
			int heard = 0;
			EventManager.AddListener ("GoldChanged", () => heard++);
			EventManager<int>.AddListener ("PlayerLivesChanged", lives => heard++);
			EventManager<PopUP.MenuPopUp, bool>.AddListener ("MenuViewStateChanged", (menu, shown) => heard++);

			EventManager.RemoveAllListeners ();

			EventManager.Broadcast ("GoldChanged");
			EventManager<int>.Broadcast ("PlayerLivesChanged", 3);
			EventManager<PopUP.MenuPopUp, bool>.Broadcast ("MenuViewStateChanged", null, true);
			Assert.Equal (0, heard);
			Assert.Empty (EventManagerBase.eventTable);
		}
	}

	public class ExtensionMethodTests
	{
		[Fact]
		public void SetVectorChangesTheCallersVector ()
		{
			Vector3 v3 = Vector3.zero;
			// Vector3 is a struct, so the change can only show if SetVector takes it by reference.
			// "z" and "Y" show that both lower- and upper-case names work.
			v3.SetVector ("z", 2);
			Vector2 v2 = Vector2.zero;
			v2.SetVector ("Y", 3);
			Assert.Equal (2f, v3.z);
			Assert.Equal (3f, v2.y);
		}
	}
}
