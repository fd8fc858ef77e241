CREATE TABLE datas (
    id INTEGER PRIMARY KEY,
    chrnum INTEGER,
    highscore INTEGER,
    admobcount INTEGER,
    crossmarketingcount INTEGER,
    savedcurrentscore INTEGER,
    savedemblemdatas TEXT,
    savedballcount INTEGER,
    savedballsdatas TEXT,
    ihavesaveddata INTEGER,
    gotemblems TEXT,
    maxemblemcount INTEGER
);

INSERT INTO datas VALUES (1, 0, 0, 0, 0, 0, '', 0, NULL, 0, '{"emblem0":false,"emblem1":false,"emblem2":false,"emblem3":false,"emblem4":false,"emblem5":false,"emblem6":false,"emblem7":false,"emblem8":false,"emblem9":false,"emblem10":false,"emblem11":false,"emblem12":false,"emblem13":false,"emblem14":false,"emblem15":false,"emblem16":false,"emblem17":false,"emblem18":false,"emblem19":false}', 0);
