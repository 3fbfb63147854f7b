// Stand-in for the BestHTTP library: ListBookmarkTest names the namespace and calls nothing in it.
namespace BestHTTP { }
