namespace NorbeRex.SharedResources.Enums
{
    /// <summary>
    /// Module types on the device bus. l11t_Last marks the count and is not a real type.
    /// </summary>
    public enum LunDeviceTypes
    {
        l11t_Lun = 0,  // Основной блок 
        l11t_Extender = 1,    // Расширитель инфо модулей
        l11t_Keyboard = 2,    // Клавиатура 
        l11t_Lind = 3,		// Клав и Расшир 
        l11t_TK7 = 4,        	// Киод 
        l11t_Lan = 5,     	// LanCom
        l11t_Wireless_Reciver = 6, // Приемник беспроводных датчиков
        l11t_Wireless_Sensor = 7,	// Беспроводные/Радио датчики (для считывания в окно статусов)
        l11t_Address_Sensor = 8,	// Адресуемые датчики
        l11t_ExtenderH = 9,	// Расширитель heavy current
        l11t_ExtenderE = 10,	// Расширитель economy 
        l11t_KeyboardLCD = 11,
        l11t_KeyboardLED = 12,
        l11t_Dozor = 13,	// БУ Дозор, от него могут быть входы и выходы
        l11t_DozorCamera = 14,	// Камера БУ Дозор, от камер могут быть входы
        l11t_WiFi = 15,	// Модуль WiFi
        l11t_MRV = 16,	// Модули реле выхода
        l11t_Last  = 17
    }
}
