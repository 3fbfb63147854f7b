using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SaveLoadManager : MonoBehaviour {

    public Texture2D loaded_texture;
    public Texture2D loaded_origin;
    // One texture a file, reloaded in place, so that loading the same file again allocates nothing.
    Dictionary<string, Texture2D> loaded_textures = new Dictionary<string, Texture2D>();

    // 텍스처 파일 저장하기
    public void SaveTextureToFile(Texture2D texture, string filename)
    {
        byte[] _bytes = texture.EncodeToPNG();
        FileStream _FileStream = new FileStream(Application.persistentDataPath + "/" + filename.Replace("/", "_"), FileMode.Create);
        BinaryWriter _BinaryWriter = new BinaryWriter(_FileStream);
        _BinaryWriter.Write(_bytes);
        _FileStream.Close();
    }

    // 텍스처 파일 불러오기
    public void LoadTextureFromFile (string filename)
    {
        byte[] _bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + filename.Replace("/", "_"));

        // The size is only a starting value; LoadImage replaces it with the PNG's own dimensions.
        if (!loaded_textures.TryGetValue(filename, out loaded_texture))
        {
            loaded_texture = new Texture2D(630, 70);
            loaded_textures[filename] = loaded_texture;
        }
        loaded_texture.LoadImage(_bytes);

    }

    // 텍스처 파일들 제거
    public void RemoveTextureFiles()
    {
        // Saved under each server's name in persistentDataPath, as SaveTextureToFile writes them.
        foreach (string servername in DataManager.instance.servername_list)
        {
            File.Delete(Application.persistentDataPath + "/" + servername.Replace("/", "_"));
        }
    }
}
