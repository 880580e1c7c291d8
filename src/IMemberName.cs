/// <summary>
/// Takes the name of the field that holds the object, set by the object that registers it.
/// </summary>
public interface IMemberName {
	string MemberName { set; }
}
