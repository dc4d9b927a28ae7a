namespace CALLAZA.Base.CodeListSql 
{
	/// <summary>
	/// Evento que se ejecutará antes de cada borrado
	/// </summary>
	public delegate void callaza_DeletingEventHandler(object sender, CALLAZA_DeletingEventArgs callaza_EventArgs);
}
