// Stand-in for the KadoSaku backend SDK's utility namespace: nothing in it is called.
namespace KadoSaku.Util
{
}
