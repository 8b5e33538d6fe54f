// Stands for Mono.Android's Android.Runtime.GeneratedEnumAttribute, which marks a parameter whose
// int constants were bound as an enum. It changes nothing here.
namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
