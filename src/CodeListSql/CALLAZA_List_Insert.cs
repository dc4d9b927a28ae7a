namespace CALLAZA.Base.CodeListSql 
{
	/// <summary>
	/// Evento que se ejecutará antes de cada inserción
	/// </summary>
	public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs);
}
