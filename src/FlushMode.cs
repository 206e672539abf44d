internal enum FlushMode
{
	None,
	Partial,
	Sync,
	Full,
	Finish
}
