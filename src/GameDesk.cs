using UnityEngine;

/// <summary>
/// Глобальный скрипт контроля всех объектов на сцене включая стадии бомбометания, создания, завершения и пр, а также перезагрузка сцены
/// </summary>
public class GameDesk : MonoBehaviour
{

}
