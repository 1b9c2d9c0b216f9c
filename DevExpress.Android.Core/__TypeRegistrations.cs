/*
 * Registers a resolver with the Java interop type manager that maps Java class names from one
 * package to .NET types, building its name table on the first lookup and resolving each matched
 * name through Type.GetType.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {
		static string[] package_com_devexpress_dxcore_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new[]{ "com/devexpress/dxcore" },
					new Converter<string, Type> [] {
						lookup_com_devexpress_dxcore_package
					}
			);
		}

		[System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL2057")]
		static Type Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java name with no mapping resolves to null.
			if (t == null)
				return null;
			return Type.GetType (t);
		}

		static Type lookup_com_devexpress_dxcore_package (string klass)
		{
			if (package_com_devexpress_dxcore_mappings == null) {
				// Each entry pairs a slash-separated Java class name with a .NET type name,
				// separated by a colon.
				package_com_devexpress_dxcore_mappings = new string[]{ // Java to .NET
					// START PACKAGE com.devexpress.dxcore
						"com/devexpress/dxcore/BuildConfig:DevExpress.Android.Core.BuildConfig",
						"com/devexpress/dxcore/DXNativeView:DevExpress.Android.Core.DXNativeView",
					// END PACKAGE com.devexpress.dxcore
				};
			}
			return Lookup (package_com_devexpress_dxcore_mappings, klass);
		}
	}
}
