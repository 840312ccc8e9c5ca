/// <summary>
/// Holds display text for eight missions: one name each, then three objective strings per mission,
/// from mission1obj1 to mission8obj3. Mission 1's name is in English and the others are in Russian.
/// The first objective of every mission is the same string, meaning "complete the level".
/// Objectives two and three carry their targets only as text inside the string: kill counts,
/// headshot counts, grenade or explosion kills, a boss kill, or a health-loss percentage. Nothing
/// in this class turns those numbers into values the game checks, so changing a target here changes
/// only the wording.
/// </summary>
public static class Constants
{

    // Mission Names List

    public const string
        mission1Name = "Heater street",
        mission2Name = "Родное гетто",
        mission3Name = "Скейт парк",
        mission4Name = "Внутри муравейника",
        mission5Name = "Закусочная",
        mission6Name = "Все как один",
        mission7Name = "Грин (или Миллениум) Парк",
        mission8Name = "Большой дом Гуддини"
        ;


    // Mission Objectives Names List

    public const string
        mission1obj1 = "Пройти уровень",
        mission1obj2 = "Убить 4 из укрытия",
        mission1obj3 = "Убить 8 бандитов"
        ;

    public const string
        mission2obj1 = "Пройти уровень",
        mission2obj2 = "Взорвать 2 противников",
        mission2obj3 = "Сделать 4 хэдшота"
        ;

    public const string
        mission3obj1 = "Пройти уровень",
        mission3obj2 = "Убить 4 с помощью гранат",
        mission3obj3 = "Убить 12 из укрытия"
        ;


    public const string
        mission4obj1 = "Пройти уровень",
        mission4obj2 = "Закончить уровень потеряв более 80% жизней",
        mission4obj3 = "Сделать 8 хэдшотов"
        ;

    public const string
        mission5obj1 = "Пройти уровень",
        mission5obj2 = "Убить 15 с помощью пистолета",
        mission5obj3 = "Взорвать 6 противников"
        ;

    public const string
        mission6obj1 = "Пройти уровень",
        mission6obj2 = "Убить одним взрывом гранаты 4 противников",
        mission6obj3 = "Убить 20 с помощью автомата"
        ;

    public const string
        mission7obj1 = "Пройти уровень",
        mission7obj2 = "Сделать 15 хэдшотов",
        mission7obj3 = "Пройти уровень не потеряв более 20% жизней"
        ;

    public const string
        mission8obj1 = "Пройти уровень",
        mission8obj2 = "Убить 20 из укрытия",
        mission8obj3 = "Убить босса"
        ;

}
