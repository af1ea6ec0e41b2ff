namespace KSHelper
{
}
