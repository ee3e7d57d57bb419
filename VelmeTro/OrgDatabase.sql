-- The template store: schema and seed of OrgDatabase.cfg (keyed with "nopassword"). Flags are 'Y'/'N'.

create table settings (id text primary key, scope text, name text, value text);
create table account_types (value integer primary key, name text not null);
create table card_types (value integer primary key, name text not null);
create table currencies (code text primary key, name text not null);
create table images (id text primary key, value blob);
create table attachments (id text primary key, value blob);
create table field_types (id text primary key, mode text, name text not null, is_default text not null default 'N', last_modified text);
create table classes (id text primary key, name text, parent_id text);
create table classes_template_fields (id text primary key, class_id text, idx integer not null default 0, field_types_id text, value text,
    title text, is_mandatory text not null default 'N', is_searchable text not null default 'N', is_subtitle text not null default 'N');
create table categories (id text primary key, name text not null, idx integer not null default 0, images_id text,
    is_default text not null default 'N', last_modified text, default_class_id text);
create table items (id text primary key, categories_id text, classes_id text, images_id text, name text, sub_title text,
    is_default text not null default 'N', touched_at text, last_modified text);
create table fields (id text primary key, items_id text, idx integer not null default 0, field_types_id text, value text,
    title text, is_mandatory text not null default 'N', is_searchable text not null default 'N', is_subtitle text not null default 'N');
create table faces (id text primary key, original_data blob, converted_data blob, last_modified text);
create index items_categories on items(categories_id);
create index fields_items on fields(items_id);
create index template_fields_classes on classes_template_fields(class_id);

-- The version row (id 3B2C589B) and the sign-in kinds ("1" = password).
insert into settings values ('3B2C589B', '[app]', 'DB_VERSION', '3.5');
insert into settings values ('WID_AUTH_TYPE', '[app]', 'WID_AUTH_TYPE_SETTING', '1');

insert into field_types values ('FIELD_TYPE_1', 'text', 'Text', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_2', 'note', 'Note', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_3', 'email', 'Email', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_4', 'phone', 'Phone', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_5', 'photo', 'Photo', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_6', 'password', 'Password', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_7', 'date', 'Date', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_8', 'number', 'Account Number', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_9', 'website', 'Website', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_10', 'pin', 'PIN', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_11', 'list', 'Account Type', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_12', 'list', 'Credit Card', 'Y', '2024-01-01 00:00:00');
insert into field_types values ('FIELD_TYPE_13', 'list', 'Currency', 'Y', '2024-01-01 00:00:00');

insert into currencies values ('USD', 'US Dollar');
insert into currencies values ('EUR', 'Euro');
insert into currencies values ('GBP', 'Pound Sterling');
insert into currencies values ('JPY', 'Japanese Yen');

-- Value 0 (UNKNOWN, shown as OTHER/Other) is what an empty list field reads as.
insert into account_types values (0, 'UNKNOWN');
insert into account_types values (1, 'Checking');
insert into account_types values (2, 'Savings');
insert into account_types values (3, 'Business');
insert into card_types values (0, 'UNKNOWN');
insert into card_types values (1, 'Credit');
insert into card_types values (2, 'Debit');
insert into card_types values (3, 'Prepaid');

-- One template (class) per category; a category's image id is CAT_<n>_IMG (a blank 16x16 PNG).
insert into classes values ('CLASS_1', 'Web Login', '');
insert into classes values ('CLASS_2', 'Email Account', '');
insert into classes values ('CLASS_3', 'Bank Account', '');
insert into classes values ('CLASS_4', 'Credit Card', '');
insert into classes values ('CLASS_5', 'Contact', '');
insert into classes values ('CLASS_9', 'Note', '');

insert into classes_template_fields values ('TPL_1_1', 'CLASS_1', 1, 'FIELD_TYPE_1', '', 'Username', 'Y', 'Y', 'Y');
insert into classes_template_fields values ('TPL_1_2', 'CLASS_1', 2, 'FIELD_TYPE_6', '', 'Password', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_1_3', 'CLASS_1', 3, 'FIELD_TYPE_9', '', 'Website', 'N', 'Y', 'N');
insert into classes_template_fields values ('TPL_1_4', 'CLASS_1', 4, 'FIELD_TYPE_2', '', 'Note', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_2_1', 'CLASS_2', 1, 'FIELD_TYPE_3', '', 'Email', 'Y', 'Y', 'Y');
insert into classes_template_fields values ('TPL_2_2', 'CLASS_2', 2, 'FIELD_TYPE_6', '', 'Password', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_2_3', 'CLASS_2', 3, 'FIELD_TYPE_9', '', 'Website', 'N', 'Y', 'N');
insert into classes_template_fields values ('TPL_2_4', 'CLASS_2', 4, 'FIELD_TYPE_2', '', 'Note', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_3_1', 'CLASS_3', 1, 'FIELD_TYPE_1', '', 'Bank', 'N', 'Y', 'Y');
insert into classes_template_fields values ('TPL_3_2', 'CLASS_3', 2, 'FIELD_TYPE_8', '', 'Account Number', 'Y', 'N', 'N');
insert into classes_template_fields values ('TPL_3_3', 'CLASS_3', 3, 'FIELD_TYPE_11', '0', 'Account Type', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_3_4', 'CLASS_3', 4, 'FIELD_TYPE_10', '', 'PIN', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_3_5', 'CLASS_3', 5, 'FIELD_TYPE_13', 'USD', 'Currency', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_3_6', 'CLASS_3', 6, 'FIELD_TYPE_2', '', 'Note', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_4_1', 'CLASS_4', 1, 'FIELD_TYPE_12', '0', 'Card Type', 'N', 'N', 'Y');
insert into classes_template_fields values ('TPL_4_2', 'CLASS_4', 2, 'FIELD_TYPE_8', '', 'Card Number', 'Y', 'N', 'N');
insert into classes_template_fields values ('TPL_4_3', 'CLASS_4', 3, 'FIELD_TYPE_7', '', 'Expiry Date', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_4_4', 'CLASS_4', 4, 'FIELD_TYPE_10', '', 'PIN', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_4_5', 'CLASS_4', 5, 'FIELD_TYPE_2', '', 'Note', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_5_1', 'CLASS_5', 1, 'FIELD_TYPE_4', '', 'Phone', 'N', 'Y', 'Y');
insert into classes_template_fields values ('TPL_5_2', 'CLASS_5', 2, 'FIELD_TYPE_3', '', 'Email', 'N', 'Y', 'N');
insert into classes_template_fields values ('TPL_5_3', 'CLASS_5', 3, 'FIELD_TYPE_7', '', 'Birthday', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_5_4', 'CLASS_5', 4, 'FIELD_TYPE_5', '', 'Photo', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_5_5', 'CLASS_5', 5, 'FIELD_TYPE_2', '', 'Note', 'N', 'N', 'N');
insert into classes_template_fields values ('TPL_9_1', 'CLASS_9', 1, 'FIELD_TYPE_2', '', 'Note', 'N', 'Y', 'N');

insert into categories values ('CAT_1', 'Web Logins', 1, 'CAT_1_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_1');
insert into categories values ('CAT_2', 'Email Accounts', 2, 'CAT_2_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_2');
insert into categories values ('CAT_3', 'Bank Accounts', 3, 'CAT_3_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_3');
insert into categories values ('CAT_4', 'Credit Cards', 4, 'CAT_4_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_4');
insert into categories values ('CAT_5', 'Contacts', 5, 'CAT_5_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_5');
insert into categories values ('CAT_9', 'Notes', 9, 'CAT_9_IMG', 'Y', '2024-01-01 00:00:00', 'CLASS_9');
insert into images select images_id, X'89504E470D0A1A0A0000000D49484452000000100000001008060000001FF3FF61000000124944415478DA63601805A360148C0208000004100001AF45882C0000000049454E44AE426082' from categories;
