// The maker's own namespace; nothing from it is used, but `using MyUnityWrappers;` needs it to exist.
namespace MyUnityWrappers
{
}
