using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Управление игровой логикой, работа с плагинами и связь с браузером, API для разработчика
/// </summary>
public class GameAPI : MonoBehaviour
{
    private AudioSource audioSource;
    private AudioSource audioSourceGround;

    private string homeSite = "www.gamehome.example"; // Домашняя страница (указывается ФРЕЙМВОРКОМ)

    internal string gamePlatform = "Mobile"; // Платформа браузера (указывается ФРЕЙМВОРКОМ)


    void Awake()
    {
        // Only audioSource is created; audioSourceGround is never assigned here.
        audioSource = gameObject.AddComponent<AudioSource>();

    }

    void Start()
    {

    }

    /// <summary>
    /// Переход по сайту-сайту из списка.
    /// </summary>
    public void GoToSite(string siteName)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)    // Зашли с браузера?
        {
            // In WebGL the page's JavaScript Navigate function handles navigation instead of
            // OpenURL.
            Application.ExternalCall("Navigate", siteName);
        }
        else
        {
            // The scheme is prepended, so siteName must be given without one.
            Application.OpenURL("http://" + siteName);
        }
    }

    /// <summary>
    /// Переход по домашней странице сайта (указывается ФРЕЙМВОРКОМ)
    /// </summary>
    public void GoToHomeSite()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)    // Зашли с браузера?
        {
            Application.ExternalCall("Navigate", homeSite);
        }
        else
        {
            Application.OpenURL("http://" + homeSite);
        }
    }

    /// <summary>
    /// Получение состояния музыки 
    /// </summary>
    public bool GetMusicState()
    {
        // A missing key reads as 0, so music defaults to off.
        int musicSt = PlayerPrefs.GetInt("musicState");
        bool ret = false;


        if (musicSt > 0)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Установка состояния музыки 
    /// </summary>
    public void SetMusicState(bool state)
    {
        if (state)
        {
            PlayerPrefs.SetInt("musicState", 1);
        }
        else
        {
            PlayerPrefs.SetInt("musicState", 0);
        }
    }

    public void PlaySound(string fileName)
    {
        string[] tempWord = fileName.Split('/');            //разделение имени файла и пути + расширения


        if (audioSource.clip != null)                       //если клип в источнике не пустой
        {
            // Compares only the last path segment with the clip name, so a clip is reloaded only
            // when the file name differs.
            if (tempWord[tempWord.Length - 1] != audioSource.clip.name)     //если файл для воспроизведения не равен звуку, присоединенному к объекту
            {
                // Resources.Load takes a path relative to a Resources folder without extension; an
                // unknown path leaves the clip null.
                audioSource.clip = Resources.Load(fileName) as AudioClip;   //взять из аргументов и подключить
            }

        }
        else
        {
            audioSource.clip = Resources.Load(fileName) as AudioClip;       //иначе вот так подключить
        }

        audioSource.loop = false;                                           //проигрывание без повтора
        audioSource.Play();                                                 //и проиграть 
    }
    /// <summary>
    /// Показать рекламу перед стартом уровня
    /// </summary>
    public void AdShow()
    {
        // The coroutine pauses time and audio immediately, even when no ad is ready to show.
        StartCoroutine(WaitForAd());

        if (Advertisement.IsReady())                    //если ready for show
        {
            Advertisement.Show();                       //Показать
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;        //срез таймскейла
        // A zero timescale stops physics and scaled timers while the ad plays.
        Time.timeScale = 0f;                            //устанавливаем таймскейл на минимум

        bool audioState = AudioListener.pause;          //срез аудио
        AudioListener.pause = true;                     //выключение аудио

        // Waits one frame so the ad has a chance to start before isShowing is polled; otherwise
        // the loop could exit at once.
        yield return null;                              //передать управление

        while (Advertisement.isShowing)                 // Пока идет показ рекламы
            yield return null;                          //передать управление

        // Restores the values saved before pausing rather than assuming 1 and unpaused.
        Time.timeScale = currentTimeScale;              //возврат таймскейла
        AudioListener.pause = audioState;               //возврат звука
    }

    /// <summary>
    /// Получение данных в формате float по ключу
    /// </summary>
    /// <param name="param">Ключ</param>
    /// <returns></returns>
    public float DataGet(string param)
    {
        return PlayerPrefs.GetFloat(param);
    }

    /// <summary>
    /// Сохранение данных в формате float
    /// </summary>
    /// <param name="param">Ключ</param>
    /// <param name="data">Данные</param>
    public void DataSet(string param, float data)
    {
        PlayerPrefs.SetFloat(param, data);
    }

    /// <summary>
    /// Получение данных в формате string по ключу
    /// </summary>
    /// <param name="param">Ключ</param>
    /// <returns></returns>
    public string DataGetStr(string param)
    {
        return PlayerPrefs.GetString(param);
    }

    /// <summary>
    /// Сохранение данных в формате string
    /// </summary>
    /// <param name="param">Ключ</param>
    /// <param name="data">Данные</param>
    public void DataSetStr(string param, string data)
    {
        PlayerPrefs.SetString(param, data);
    }

    /// <summary>
    /// Очистка данных (имеет смысл указать конкретную информацию, указанную в Reg)
    /// </summary>
    /// <param name="key">Ключ</param>
    public void DataClear(string key)
    {
        // An empty key clears every saved preference, not just one entry.
        if (key != string.Empty)
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
