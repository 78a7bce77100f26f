// Stand-in for Java.Interop (Java.Interop.dll): JniPeerMembers and its method and field accessors.
// No JVM here: building the members never throws, a call does nothing and returns the type's default
// (the null reference for objects), StartCreateInstance gives the null reference; calls on a class that a
// library stand-in implements go to it (JniManagedClasses).
using System;

namespace Java.Interop
{
	public class JniType : IDisposable
	{
		public void Dispose () { }

		public JniType (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public JniObjectReference PeerReference => default;
	}

	public class JniPeerMembers
	{
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
		{
			ManagedPeerType = managedPeerType;
			JniPeerType = new JniType (jniPeerTypeName);
			InstanceMethods = new JniInstanceMethods (this);
			StaticMethods = new JniStaticMethods (this);
			InstanceFields = new JniInstanceFields (this);
			StaticFields = new JniStaticFields (this);
		}

		public Type ManagedPeerType { get; }
		public JniType JniPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticMethods StaticMethods { get; }
		public JniInstanceFields InstanceFields { get; }
		public JniStaticFields StaticFields { get; }

		/// <summary>The managed implementation of this class, when a library stand-in registered one.</summary>
		internal JniManagedClass Managed => JniManagedClasses.Find (this);

		public sealed class JniInstanceMethods
		{
			internal JniInstanceMethods (JniPeerMembers members)
			{
				Members = members;
			}

			internal JniPeerMembers Members { get; }

			public unsafe JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters) => Members.Managed != null ? new JniObjectReference (JniManagedClasses.NewHandle ()) : default;
			public unsafe void FinishCreateInstance (string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { if (Members.Managed != null) JniManagedClasses.Bind (self); }

			public unsafe void InvokeVirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters);
			public unsafe JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JniManagedClasses.ToReference (Invoke (encodedMember, self, parameters));
			public unsafe bool InvokeVirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters) is bool result && result;
			public unsafe int InvokeVirtualInt32Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters) is int result ? result : 0;
			/// <summary>
			/// Always 0 in this stub, even for a class with a managed implementation, which the
			/// Int32 form does ask; Java.Interop calls the Java method.
			/// </summary>
			public unsafe long InvokeVirtualInt64Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;

			// a sealed class's calls (e.g. the Feed.fm player's) are nonvirtual: they go to the managed class too
			public unsafe void InvokeNonvirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters);
			public unsafe JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JniManagedClasses.ToReference (Invoke (encodedMember, self, parameters));
			public unsafe bool InvokeNonvirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters) is bool result && result;
			public unsafe int InvokeNonvirtualInt32Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters) is int result ? result : 0;
			public unsafe long InvokeNonvirtualInt64Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
			public unsafe float InvokeNonvirtualSingleMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke (encodedMember, self, parameters) is float result ? result : 0;

			unsafe object Invoke (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
			{
				var managed = Members.Managed;
				return managed?.InvokeInstance (encodedMember, self, JniManagedClasses.Arguments (encodedMember, parameters));
			}

			/// <summary>
			/// These abstract calls do nothing and return the default; unlike the virtual ones,
			/// they never reach a managed implementation.
			/// </summary>
			public unsafe void InvokeAbstractVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) { }
			public unsafe JniObjectReference InvokeAbstractObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => default;
			public unsafe long InvokeAbstractInt64Method (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => 0;
		}

		public sealed class JniStaticMethods
		{
			internal JniStaticMethods (JniPeerMembers members)
			{
				Members = members;
			}

			internal JniPeerMembers Members { get; }

			/// <summary>
			/// The parameters are never read: a managed static method gets only the member name,
			/// where Java.Interop passes the arguments to the Java method.
			/// </summary>
			public unsafe void InvokeVoidMethod (string encodedMember, JniArgumentValue* parameters) => Members.Managed?.InvokeStatic (encodedMember);
			public unsafe JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters) => JniManagedClasses.ToReference (Members.Managed?.InvokeStatic (encodedMember));
		}

		public sealed class JniInstanceFields
		{
			internal JniInstanceFields (JniPeerMembers members)
			{
				Members = members;
			}

			internal JniPeerMembers Members { get; }

			/// <summary>
			/// Field accessors here and in the static class read zero, false or the null reference
			/// and drop writes, where Java.Interop reads and writes the Java field.
			/// </summary>
			public long GetInt64Value (string encodedMember, IJavaPeerable self) => 0;
			public void SetValue (string encodedMember, IJavaPeerable self, long value) { }
		}

		public sealed class JniStaticFields
		{
			internal JniStaticFields (JniPeerMembers members)
			{
				Members = members;
			}

			internal JniPeerMembers Members { get; }

			public JniObjectReference GetObjectValue (string encodedMember) => default;
			public bool GetBooleanValue (string encodedMember) => false;
			public void SetValue (string encodedMember, bool value) { }
		}
	}
}
