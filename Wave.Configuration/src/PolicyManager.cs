using System;
using System.Xml;
using Microsoft.Win32;

namespace Wave.Configuration
{
	/// <summary>
	/// Hands out the policy collections kept in the registry under SOFTWARE\Policies\Wave Systems,
	/// one key per collection: HKEY_LOCAL_MACHINE for the machine, HKEY_CURRENT_USER for the user.
	/// </summary>
	public class PolicyManager
	{
		public enum Scope
		{
			Machine,
			User,
			Both,
			System
		}

		internal static string PolicyRegPath = @"SOFTWARE\Policies\Wave Systems";

		/// <summary>
		/// Which policies each collection has, with their kinds and defaults; shipped with this part.
		/// </summary>
		private static XmlDocument definitions;

		public PolicyCollection GetPolicyCollection(string collectionName, Scope scope)
		{
			if (definitions == null)
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(typeof(PolicyManager).Assembly.GetManifestResourceStream("Wave.Configuration.Policies.xml"));
				definitions = doc;
			}
			XmlNode collection = null;
			foreach (XmlNode node in definitions.SelectNodes("/collections/collection"))
			{
				if (node.Attributes["name"].Value == collectionName)
				{
					collection = node;
				}
			}
			return new PolicyCollection(collectionName, scope, collection);
		}
	}

	/// <summary>
	/// The policies of one collection as seen from one scope.
	/// </summary>
	public class PolicyCollection
	{
		private string name;
		private PolicyManager.Scope scope;
		private XmlNode definition;

		internal PolicyCollection(string name, PolicyManager.Scope scope, XmlNode definition)
		{
			this.name = name;
			this.scope = scope;
			this.definition = definition;
		}

		/// <summary>
		/// A policy that the collection's definition does not hold gives null.
		/// </summary>
		public Policy this[string policyName]
		{
			get
			{
				if (definition == null)
				{
					return null;
				}
				foreach (XmlNode node in definition.SelectNodes("policy"))
				{
					if (node.Attributes["name"].Value != policyName)
					{
						continue;
					}
					string defaultValue = node.Attributes["default"].Value;
					if (node.Attributes["type"].Value == "Boolean")
					{
						return new BooleanPolicy(name, policyName, scope, bool.Parse(defaultValue) ? 1 : 0);
					}
					return new IntegerPolicy(name, policyName, scope, int.Parse(defaultValue));
				}
				return null;
			}
		}
	}

	/// <summary>
	/// One policy value, stored as a DWORD. Machine and User read and write their own key; Both and
	/// System give the value in force: the machine's where it holds one, else the user's, else the
	/// default.
	/// </summary>
	public abstract class Policy
	{
		private string keyPath;
		private string name;
		private PolicyManager.Scope scope;
		private int defaultValue;

		internal Policy(string collectionName, string name, PolicyManager.Scope scope, int defaultValue)
		{
			this.keyPath = PolicyManager.PolicyRegPath + "\\" + collectionName;
			this.name = name;
			this.scope = scope;
			this.defaultValue = defaultValue;
		}

		/// <summary>
		/// Where the value in force comes from: Machine when the machine key holds it, else User.
		/// </summary>
		public PolicyManager.Scope Scope
		{
			get
			{
				if (scope == PolicyManager.Scope.Machine || scope == PolicyManager.Scope.User)
				{
					return scope;
				}
				return Read(Registry.LocalMachine) != null ? PolicyManager.Scope.Machine : PolicyManager.Scope.User;
			}
		}

		protected int RawValue
		{
			get
			{
				object value = null;
				if (scope != PolicyManager.Scope.User)
				{
					value = Read(Registry.LocalMachine);
				}
				if (value == null && scope != PolicyManager.Scope.Machine)
				{
					value = Read(Registry.CurrentUser);
				}
				return value == null ? defaultValue : Convert.ToInt32(value);
			}
			set
			{
				RegistryKey hive = scope == PolicyManager.Scope.Machine ? Registry.LocalMachine : Registry.CurrentUser;
				using (RegistryKey key = hive.CreateSubKey(keyPath))
				{
					key.SetValue(name, value, RegistryValueKind.DWord);
				}
			}
		}

		private object Read(RegistryKey hive)
		{
			using (RegistryKey key = hive.OpenSubKey(keyPath))
			{
				return key == null ? null : key.GetValue(name);
			}
		}
	}

	public class BooleanPolicy : Policy
	{
		internal BooleanPolicy(string collectionName, string name, PolicyManager.Scope scope, int defaultValue)
			: base(collectionName, name, scope, defaultValue)
		{
		}

		public bool Value
		{
			get { return RawValue != 0; }
			set { RawValue = value ? 1 : 0; }
		}
	}

	public class IntegerPolicy : Policy
	{
		internal IntegerPolicy(string collectionName, string name, PolicyManager.Scope scope, int defaultValue)
			: base(collectionName, name, scope, defaultValue)
		{
		}

		public int Value
		{
			get { return RawValue; }
			set { RawValue = value; }
		}
	}
}
