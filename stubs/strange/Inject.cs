/* Working replacement of StrangeIoC: the global [Inject] attribute. A property carrying it on its own
   declaration is set by the context's injector (an override without it is left alone). */
using System;

[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
}
