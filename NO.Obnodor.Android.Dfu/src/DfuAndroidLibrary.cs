/*
 * Declares delegate types for native callbacks that take a JNI environment pointer and a class
 * handle, then the Java arguments. Each name encodes its signature: after the two leading P
 * pointers come the argument letters, and after the underscore comes the return letter.
 */
using System;
using System.Collections.Concurrent;

internal delegate System.Int32 _JniMarshal_PPI_I (IntPtr jnienv, IntPtr klass, System.Int32 p0);
internal delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, System.Int32 p0);
/// <summary>
/// For example, PPLIFFII_V reads as a reference (IntPtr), an int, two floats (Single) and two ints,
/// returning void; elsewhere J maps to Int64 and Z to Boolean.
/// </summary>
internal delegate void _JniMarshal_PPLIFFII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, System.Int32 p1, System.Single p2, System.Single p3, System.Int32 p4, System.Int32 p5);
internal delegate void _JniMarshal_PPLIIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, System.Int32 p1, System.Int32 p2, IntPtr p3);
internal delegate System.Boolean _JniMarshal_PPLILLL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0, System.Int32 p1, IntPtr p2, IntPtr p3, IntPtr p4);
internal delegate void _JniMarshal_PPLIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, System.Int32 p1, IntPtr p2);
internal delegate IntPtr _JniMarshal_PPLJ_L (IntPtr jnienv, IntPtr klass, IntPtr p0, System.Int64 p1);
internal delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate int _JniMarshal_PPL_I (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate System.Boolean _JniMarshal_PPL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
internal delegate System.Boolean _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
internal delegate System.Int32 _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
internal delegate System.Int64 _JniMarshal_PP_J (IntPtr jnienv, IntPtr klass);
internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
