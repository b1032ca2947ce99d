-- Schema of the shop database. ConexionDB runs this file once, when the database file does not
-- exist yet under Application.persistentDataPath.
--
-- Several scripts read rows with SELECT * and take the columns by position, so the column order
-- below is part of the contract; append new columns at the end only.
-- Mono.Data.Sqlite throws when GetString meets a number or a NULL, and when GetDouble/GetInt32
-- meet text, so every column read as text is TEXT and every column read as a number is REAL or
-- INTEGER (numeric text sent as a parameter is stored as a number by the column's affinity).

-- Shop data from the setup wizard; only one row is kept (RegistroDeTienda deletes before insert).
CREATE TABLE IF NOT EXISTS DatosTienda (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    nombre TEXT,
    "razon social" TEXT,
    domicilio TEXT,
    "tipo de actividades" TEXT,
    "inicio de actividades" TEXT,
    cuit TEXT
);

-- SELECT * readers (MostrarEmpleados): 0 id, 1 nombre, 2 apellido, 3 puesto, 4 venta historica,
-- 5 fecha de ingreso, 6 dni, 7 email, 8 telefono, 9 contrasena, 10 comision.
CREATE TABLE IF NOT EXISTS Empleados (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    nombre TEXT,
    apellido TEXT,
    puesto TEXT,
    "venta historica" REAL DEFAULT 0,
    "fecha de ingreso" TEXT,
    dni TEXT,
    email TEXT,
    telefono TEXT,
    contrasena TEXT,
    comision REAL DEFAULT 0
);

-- Articles are looked up, edited and deleted by codigo; both codigo and producto are unique, and
-- OpcionesPorMercaderia reports the UNIQUE failure of an edit as a duplicate. Codes and names compare
-- without regard to case, as CreacionMercaderia's check does, so an edit refuses what creation refuses.
CREATE TABLE IF NOT EXISTS Mercaderia (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    codigo TEXT NOT NULL UNIQUE COLLATE NOCASE,
    producto TEXT NOT NULL UNIQUE COLLATE NOCASE,
    "precio unitario" REAL DEFAULT 0,
    promocion REAL DEFAULT 0,
    stock INTEGER DEFAULT 0,
    "unidades vendidas" INTEGER DEFAULT 0,
    fabricante TEXT,
    proveedor TEXT,
    "fecha de creacion" TEXT
);

-- SELECT * readers (MostrarMedios, MultiplesMediosdepago): 0 id, 1 medio, 2 descripcion,
-- 3 estado ("Habilitado" / "Deshabilitado"), 4 fecha de creacion, 5 cuotas ("No" / "Sí").
CREATE TABLE IF NOT EXISTS MediosDePago (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    medio TEXT,
    descripcion TEXT,
    estado TEXT,
    "fecha de creacion" TEXT,
    cuotas TEXT
);

-- SELECT * readers (MostrarMayoristas, SeleccionDeMayorista) read columns 1 to 8 as text: the
-- discount is stored as "12.50%" and the running total as "0.00" text.
CREATE TABLE IF NOT EXISTS Mayoristas (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    nombre TEXT,
    descuento TEXT,
    registro TEXT,
    "ultima venta" TEXT,
    "venta total" TEXT,
    email TEXT,
    telefono TEXT,
    domicilio TEXT
);

-- The open register: one row per sold line. It has no id column on purpose: each wholesale
-- ledger ("MAYORISTA: name", CreacionMayorista) and each closed register ("CAJA_CERRADA: ...",
-- CierreDeCaja) is made with CREATE TABLE ... AS SELECT * FROM VentasDelDia, and MostrarCajas /
-- OpcionesMayorista read those tables by position: 0 codigo, 1 producto, 2 precio unitario,
-- 3 cantidad (GetInt32), 4 subtotal, 5 descuento unitario, 6 descuento global, 7 total,
-- 8 vendedor, 9 medio de pago, 10 observaciones, 11 fecha de venta.
CREATE TABLE IF NOT EXISTS VentasDelDia (
    codigo TEXT,
    producto TEXT,
    "precio unitario" REAL,
    cantidad INTEGER,
    subtotal REAL,
    "descuento unitario" REAL,
    "descuento global" REAL,
    total REAL,
    vendedor TEXT,
    "medio de pago" TEXT,
    observaciones TEXT,
    "fecha de venta" TEXT
);

-- Activity log. SELECT * readers: 0 id, 1 persona, 2 accion, 3 objetivo, 4 cuando, 5 donde.
CREATE TABLE IF NOT EXISTS Registros (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    persona TEXT,
    accion TEXT,
    objetivo TEXT,
    cuando TEXT,
    donde TEXT
);
