/// <summary>
/// What a post to the player's Facebook feed shows. Any value may be null.
/// </summary>
public class Facebook_Feed
{
	public string link;
	public string name;
	public string caption;
	public string description;
	public string message;
	public string picture;
	
	public Facebook_Feed(string link, string name, string caption, string description, string message, string picture)
	{
		this.link = link;
		this.name = name;
		this.caption = caption;
		this.description = description;
		this.message = message;
		this.picture = picture;
	}
}
