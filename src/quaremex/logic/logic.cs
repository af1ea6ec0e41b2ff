namespace quaremex.logic
{
}
